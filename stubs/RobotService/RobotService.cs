// Stand-in for the robot service, the maker's server, which can't be had here. It listens on
// 127.0.0.1 at the port given on its command line, loads its data from data.json beside it, keeps
// what calls change in memory, and answers every call in the CommonResponse envelope (code 1 on
// success, else code 0 with a msg). The socket is /robot/socket; POST /robot/push sends its body
// (a SocketCommonEntity JSON) to every connected robot.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace RobotServiceStub
{
    public class RobotService
    {
        private readonly JObject data;
        private readonly HttpServer server;
        private readonly Dictionary<string, JObject> sessions = new Dictionary<string, JObject>();

        /// <summary>Every call by its path, with the form it sent, oldest first.</summary>
        public readonly Dictionary<string, List<NameValueCollection>> Received = new Dictionary<string, List<NameValueCollection>>();

        public static void Main(string[] args)
        {
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            RobotService service = new RobotService(int.Parse(args[0]), dataFile);
            Console.WriteLine("robot service stand-in on http://127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public RobotService(int port, string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            server = new HttpServer(IPAddress.Loopback, port);
            server.OnPost += (sender, e) => Reply(e.Response, Encoding.UTF8.GetBytes(Handle(e.Request.Url.AbsolutePath, ReadForm(e.Request.InputStream), e.Request.Headers["token"], e.Request.UserHostName)), "application/json");
            server.OnGet += (sender, e) => Reply(e.Response, BlankImage(), "image/png");
            server.AddWebSocketService<RobotSocket>("/robot/socket", socket => socket.service = this);
            server.Start();
        }

        public void Stop()
        {
            server.Stop();
        }

        private static NameValueCollection ReadForm(Stream body)
        {
            using (StreamReader reader = new StreamReader(body, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd(), Encoding.UTF8);
            }
        }

        private string Handle(string path, NameValueCollection form, string token, string hostName)
        {
            JObject answer = new JObject { ["code"] = 1, ["encrypt"] = 0, ["msg"] = "", ["time"] = DateTimeOffset.Now.ToUnixTimeSeconds().ToString() };
            try
            {
                lock (data)
                {
                    if (!Received.ContainsKey(path))
                        Received[path] = new List<NameValueCollection>();
                    Received[path].Add(form);
                    answer["data"] = JToken.FromObject(Answer(path, form, token, hostName));
                }
            }
            catch (ServiceError ex)
            {
                answer["code"] = 0;
                answer["msg"] = ex.Message;
            }
            return answer.ToString(Formatting.None);
        }

        private object Answer(string path, NameValueCollection form, string token, string hostName)
        {
            switch (path)
            {
                case "/api/soft/auth":
                    Check(form["xid"] == (string)data["soft"]["xid"], "软件不存在");
                    return new Dictionary<string, string> { { "api_host", "http://" + hostName } };
                case "/robot/user/login":
                    return Login(form["username"], form["password"]);
                case "/robot/push":
                    server.WebSocketServices["/robot/socket"].Sessions.Broadcast(form["message"]);
                    return new { count = server.WebSocketServices["/robot/socket"].Sessions.Count };
            }
            Check(IsLoggedIn(token), "请先登录");
            JObject user = sessions[token];
            switch (path)
            {
                case "/robot/user/info":
                    return user;
                case "/robot/user/logout":
                    sessions.Remove(token);
                    return new { };
                case "/robot/socket/bind":
                    Check(form["user_id"] == (string)user["id"], "用户不一致");
                    user["client_id"] = form["client_id"];
                    return new { client_id = form["client_id"] };
                case "/robot/collect/group_list":
                    return new { official_list = data["official_list"], list = data["list"] };
                case "/robot/collect/log":
                    return CollectLog(form["group_id"], form["type"] == "1" ? "official_list" : "list", int.Parse(form["pageno"]), int.Parse(form["page_size"]), hostName);
                case "/robot/collect/relation":
                    IEnumerable<JToken> relations = data["relations"].Where(t => (string)t["wxid"] == form["wxid"]);
                    return new { list = Page(relations, int.Parse(form["pageno"]), int.Parse(form["page_size"])), total = relations.Count() };
                case "/robot/collect/edit_send_group":
                    return EditSendGroup(form);
                case "/robot/collect/send_group":
                    return new { list = data["relations"].Where(t => (string)t["col_group_id"] == form["collect_group_id"]) };
                case "/robot/good/parse":
                    string key = form["is_pwd"] == "1" ? "shop_short" : "item_id";
                    JToken product = Products(form["plaform_type"]).FirstOrDefault(t => t[key] != null && form["content"].Contains((string)t[key]));
                    Check(product != null, "未识别到商品");
                    return new { item_id = product["item_id"] };
                case "/robot/good/convert":
                    product = Products(form["plaform_type"]).FirstOrDefault(t => (string)t["item_id"] == form["item_id"]);
                    Check(product != null, "商品不存在");
                    // The product itself: a product with no short link has no shop_short.
                    return new { event_code = 1, result = product };
                case "/robot/good/keyword":
                    return new { list = data["products"].Where(t => ((string)t["title"]).Contains(form["keyword"])) };
                case "/robot/group/update":
                    user["groups"] = JToken.Parse(form["group_data"]);
                    return new { count = user["groups"].Count() };
                case "/robot/log/submit":
                    return new { log_info = Encoding.UTF8.GetString(Convert.FromBase64String(form["log_info"])), level = form["level"] };
                case "/robot/statistic/submit":
                    user["statistic"] = JObject.FromObject(form.AllKeys.ToDictionary(t => t, t => int.Parse(form[t])));
                    return user["statistic"];
            }
            throw new ServiceError("接口不存在");
        }

        private JObject Login(string username, string password)
        {
            JObject account = (JObject)data["user"];
            Check(username == (string)account["username"] && password == (string)account["password"], "用户名或密码错误");
            JObject user = (JObject)account.DeepClone();
            user.Remove("password");
            user["token"] = Guid.NewGuid().ToString("N");
            user["timestamp"] = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
            user["expiretime"] = DateTimeOffset.Now.ToUnixTimeSeconds() + (long)user["expires_in"];
            user["xid"] = data["soft"]["xid"];
            using (MD5 md5 = MD5.Create())
                user["sign"] = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes((string)user["xid"] + user["token"] + user["timestamp"]))).Replace("-", "").ToLower();
            sessions[(string)user["token"]] = user;
            return user;
        }

        private object CollectLog(string group_id, string groupList, int pageno, int page_size, string hostName)
        {
            Check(data[groupList].Any(t => (string)t["group_id"] == group_id), "采集群不存在");
            IEnumerable<JToken> records = data["records"].Where(t => (string)t["collect_qun_id"] == group_id).OrderByDescending(t => (long)t["createtime"]);
            return new { list = Page(records, pageno, page_size).Select(t => JObject.Parse(t.ToString().Replace("{host}", "http://" + hostName))) };
        }

        private object EditSendGroup(NameValueCollection form)
        {
            JArray relations = (JArray)data["relations"];
            JToken relation = relations.FirstOrDefault(t => (string)t["wxid"] == form["wxid"] && (string)t["group_id"] == form["group_id"] && (string)t["col_group_id"] == form["col_group_id"]);
            if (form["action"] == "remove")
            {
                Check(relation != null, "发送群不存在");
                relation.Remove();
                return new { removed = relation };
            }
            Check(relation == null, "已是发送群");
            JToken collectQun = data["official_list"].Concat(data["list"]).FirstOrDefault(t => (string)t["group_id"] == form["col_group_id"]);
            Check(collectQun != null, "采集群不存在");
            relation = new JObject
            {
                ["id"] = relations.Select(t => (int)t["id"]).DefaultIfEmpty(0).Max() + 1,
                ["wxid"] = form["wxid"],
                ["group_id"] = form["group_id"],
                ["number"] = int.Parse(form["number"]),
                ["col_id"] = collectQun["id"],
                ["col_type"] = form["col_type"],
                ["col_group_name"] = collectQun["group_name"],
                ["col_group_id"] = form["col_group_id"]
            };
            relations.Add(relation);
            return new { added = relation };
        }

        private IEnumerable<JToken> Products(string plaform_type)
        {
            return data["products"].Where(t => (string)t["plaform_type"] == plaform_type);
        }

        private static IEnumerable<JToken> Page(IEnumerable<JToken> items, int pageno, int page_size)
        {
            return items.Skip((pageno - 1) * page_size).Take(page_size).ToList();
        }

        private static void Check(bool condition, string msg)
        {
            if (!condition)
                throw new ServiceError(msg);
        }

        /// <summary>The software logo and record images: a blank placeholder.</summary>
        private static byte[] BlankImage()
        {
            using (Bitmap bitmap = new Bitmap(120, 120))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(Color.LightSteelBlue);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        private static void Reply(WebSocketSharp.Net.HttpListenerResponse response, byte[] bytes, string contentType)
        {
            response.KeepAlive = false;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        internal bool IsLoggedIn(string token)
        {
            lock (data)
                return token != null && sessions.ContainsKey(token);
        }

        private class ServiceError : Exception
        {
            public ServiceError(string msg) : base(msg) { }
        }
    }

    /// <summary>A robot's socket: only a logged-in token may connect; on open it is sent Init with its client id.</summary>
    public class RobotSocket : WebSocketBehavior
    {
        internal RobotService service;

        protected override void OnOpen()
        {
            if (!service.IsLoggedIn(Context.QueryString["token"]))
            {
                Context.WebSocket.Close(CloseStatusCode.PolicyViolation, "token");
                return;
            }
            Send(JsonConvert.SerializeObject(new { p_code = 1001, type = 0, KeyValue_Param = new { client_id = ID } }));
        }
    }
}
