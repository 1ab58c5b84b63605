// Stand-in for the WeChat PC client, a host program that can't be had here: the logged-in accounts
// and their groups are read from the JSON file named by the ini key WeChatDataFile, and every send
// is appended to wechat_send.log beside the exe, one line each: client id, group, kind, text or file.
using Hyg.Common.OtherTools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Hyg.Common.WeChatTools
{
    public class WeChatQunInfo
    {
        public string wxid { get; set; }
        public string nickname { get; set; }
        public int qunmembercount { get; set; }
    }

    public class WeChatUserInfo
    {
        public uint wx_clientid { get; set; }
        public string wxid { get; set; }
        public string nickname { get; set; }
        public List<WeChatQunInfo> groups { get; set; } = new List<WeChatQunInfo>();
    }

    public class CommonCacheConfig
    {
        /// <summary>The accounts logged in to the WeChat client, read once from the WeChatDataFile.</summary>
        public static List<WeChatUserInfo> Login_WeChat_UserInfo = Load();

        private static List<WeChatUserInfo> Load()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, IniHelper.GetIniKeyValue(SoftBasicInfo.configFile, "WeChatDataFile"));
            return File.Exists(file) ? JsonConvert.DeserializeObject<List<WeChatUserInfo>>(File.ReadAllText(file)) : new List<WeChatUserInfo>();
        }
    }

    public class WeChatTools
    {
        public static readonly string SendLogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wechat_send.log");

        public static void SendTextMsg(uint clientid, string wxid, string text)
        {
            Append(clientid, wxid, "text", text);
        }

        public static void SendImageMsg(uint clientid, string wxid, string file)
        {
            Append(clientid, wxid, "image", file);
        }

        public static void SendVideoMsg(uint clientid, string wxid, string file)
        {
            Append(clientid, wxid, "video", file);
        }

        public static void SendGifMsg(uint clientid, string wxid, string file)
        {
            Append(clientid, wxid, "gif", file);
        }

        private static void Append(uint clientid, string wxid, string kind, string content)
        {
            lock (SendLogPath)
            {
                string line = string.Join("\t", clientid, wxid, kind, (content ?? "").Replace("\r", "\\r").Replace("\n", "\\n"));
                File.AppendAllText(SendLogPath, line + Environment.NewLine);
            }
        }
    }
}
