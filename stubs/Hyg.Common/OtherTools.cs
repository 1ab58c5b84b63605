// Stand-in for the tools of the maker's shared library Hyg.Common (not served by any registry):
// ini files, conversions, downloads, logs, threads, pauses and HTTP posts, written from their callers.
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace Hyg.Common.OtherTools
{
    public class SoftBasicInfo
    {
        /// <summary>The settings ini beside the exe.</summary>
        public static string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
    }

    /// <summary>Reads and writes key=value lines of an ini file; keys are looked up in every section.</summary>
    public class IniHelper
    {
        private static readonly object locker = new object();

        public static string GetIniKeyValue(string file, string key)
        {
            lock (locker)
            {
                if (!File.Exists(file))
                    return "";
                string line = File.ReadAllLines(file).FirstOrDefault(t => t.Split('=')[0].Trim() == key);
                return line == null ? "" : line.Substring(line.IndexOf('=') + 1).Trim();
            }
        }

        public static void WriteIniKey(string file, string key, string value)
        {
            lock (locker)
            {
                List<string> lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string> { "[Config]" };
                int index = lines.FindIndex(t => t.Split('=')[0].Trim() == key);
                if (index >= 0)
                    lines[index] = key + "=" + value;
                else
                    lines.Add(key + "=" + value);
                File.WriteAllLines(file, lines);
            }
        }
    }

    public class DataConvertHelper
    {
        /// <summary>True for null, a blank string or an empty collection.</summary>
        public static bool IsEmpty(object obj)
        {
            if (obj == null)
                return true;
            if (obj is string text)
                return string.IsNullOrWhiteSpace(text);
            if (obj is ICollection collection)
                return collection.Count == 0;
            return false;
        }

        public static T ToJsonObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ToUrlEncode(string text, bool isUpper)
        {
            string encoded = HttpUtility.UrlEncode(text, Encoding.UTF8);
            if (!isUpper)
                return encoded;
            StringBuilder builder = new StringBuilder(encoded);
            for (int i = 0; i < builder.Length - 2; i++)
            {
                if (builder[i] == '%')
                {
                    builder[i + 1] = char.ToUpper(builder[i + 1]);
                    builder[i + 2] = char.ToUpper(builder[i + 2]);
                }
            }
            return builder.ToString();
        }

        /// <summary>Downloads to the download folder beside the exe and returns the local path.</summary>
        public static string DownFile(string url)
        {
            string extension = Path.GetExtension(new Uri(url).AbsolutePath);
            return Download(url, string.IsNullOrEmpty(extension) ? ".jpg" : extension);
        }

        public static string DownMp4File(string url)
        {
            return Download(url, ".mp4");
        }

        public static string DownGif(string url)
        {
            return Download(url, ".gif");
        }

        private static string Download(string url, string extension)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "download");
            Directory.CreateDirectory(folder);
            string localPath = Path.Combine(folder, Guid.NewGuid().ToString("N") + extension);
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, localPath);
            }
            return localPath;
        }
    }

    /// <summary>Appends to a log file a day in the log folder beside the exe.</summary>
    public class LogHelper
    {
        private static readonly object locker = new object();

        public static void WriteException(string title, Exception ex, string param = "")
        {
            Write("ERROR", title, param + " " + ex);
        }

        public static void WriteLog(string title, string text)
        {
            Write("INFO", title, text);
        }

        public static void WriteDebugLog(string title, string text)
        {
            Write("DEBUG", title, text);
        }

        private static void Write(string level, string title, string text)
        {
            lock (locker)
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                    DateTime.Now.ToString("HH:mm:ss") + " [" + level + "] " + title + " " + text + Environment.NewLine);
            }
        }
    }

    public class TaskHelper
    {
        public static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>Runs the action on a new background thread after the given delay in milliseconds.</summary>
        public static Thread ExcuteNewTask(Action action, int delayMilliseconds)
        {
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(delayMilliseconds);
                action();
            });
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }
    }

    public class RandomHelper
    {
        private static readonly Random random = new Random();

        /// <summary>A random whole number of seconds from min to max, in milliseconds.</summary>
        public static int GetRandomSecond(int minSecond, int maxSecond)
        {
            lock (random)
            {
                return random.Next(minSecond, maxSecond + 1) * 1000;
            }
        }

        /// <summary>GetRandomSecond with the bounds of the ini keys MinSendInterval and MaxSendInterval.</summary>
        public static int GetRandomTimeByConfig()
        {
            int.TryParse(IniHelper.GetIniKeyValue(SoftBasicInfo.configFile, "MinSendInterval"), out int min);
            int.TryParse(IniHelper.GetIniKeyValue(SoftBasicInfo.configFile, "MaxSendInterval"), out int max);
            return GetRandomSecond(min, Math.Max(min, max));
        }
    }

    public class AjaxRequest
    {
        /// <summary>Posts param as a form body (or as contentType) and returns the body of the answer.</summary>
        public static string HttpPost(string url, string param, Dictionary<string, string> headers, string contentType, string encoding)
        {
            Encoding charset = string.IsNullOrEmpty(encoding) ? Encoding.UTF8 : Encoding.GetEncoding(encoding);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = string.IsNullOrEmpty(contentType) ? "application/x-www-form-urlencoded" : contentType;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                    request.Headers[header.Key] = header.Value;
            }
            byte[] body = charset.GetBytes(param ?? "");
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), charset))
            {
                return reader.ReadToEnd();
            }
        }
    }

    public class Base64Helper
    {
        public static string EncodeBase64(string text, string encoding)
        {
            Encoding charset = string.IsNullOrEmpty(encoding) ? Encoding.UTF8 : Encoding.GetEncoding(encoding);
            return Convert.ToBase64String(charset.GetBytes(text ?? ""));
        }
    }

    public class DateTimeHelper
    {
        /// <summary>Local time of a Unix time in seconds, or in milliseconds when isMilliseconds is true.</summary>
        public static DateTime GetDateTimeFrom1970Ticks(long ticks, bool isMilliseconds)
        {
            DateTimeOffset time = isMilliseconds ? DateTimeOffset.FromUnixTimeMilliseconds(ticks) : DateTimeOffset.FromUnixTimeSeconds(ticks);
            return time.LocalDateTime;
        }
    }

    /// <summary>A panel that draws a border of BorderSize pixels in BorderColor.</summary>
    public class PanelEx : Panel
    {
        public Color BorderColor { get; set; } = Color.Gray;

        public int BorderSize { get; set; } = 1;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderSize > 0)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, BorderColor, BorderSize, ButtonBorderStyle.Solid,
                    BorderColor, BorderSize, ButtonBorderStyle.Solid, BorderColor, BorderSize, ButtonBorderStyle.Solid,
                    BorderColor, BorderSize, ButtonBorderStyle.Solid);
        }
    }
}
