using Hyg.Common.Model;
using Hyg.Common.OtherTools;
using Hyg.Common.WeChatTools;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace SimpleRobot.Tests
{
    public class QueueHelperTests : IDisposable
    {
        public QueueHelperTests()
        {
            File.Delete(WeChatTools.SendLogPath);
            IniHelper.WriteIniKey(LocalConfigConstant.DemoIniPath, LocalConfigConstant.IsAllowSendMessageOn, "true");
        }

        public void Dispose()
        {
            IniHelper.WriteIniKey(LocalConfigConstant.DemoIniPath, LocalConfigConstant.IsAllowSendMessageOn, "true");
        }

        public static string[] SendLog()
        {
            return File.Exists(WeChatTools.SendLogPath) ? File.ReadAllLines(WeChatTools.SendLogPath) : new string[0];
        }

        [Fact]
        public void ExcuteSendMessage_New_SendsOtherTextThroughEveryAccount()
        {
            var message = new CollectMessageEntity { PlaformType = CollectPlaformType.Other, MessageType = CollectMessageType.Text, MessageContent = "今日好物" };

            QueueHelper.ExcuteSendMessage_New(message, new List<string> { "10001@chatroom" });

            uint clientid = CommonCacheConfig.Login_WeChat_UserInfo[0].wx_clientid;
            Assert.Equal(new[] { clientid + "\t10001@chatroom\ttext\t今日好物" }, SendLog());
        }

        [Fact]
        public void ExcuteSendMessage_New_DownloadsOtherImageAndSendsTheLocalFile()
        {
            string image = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var bitmap = new Bitmap(8, 8))
                bitmap.Save(image);
            var message = new CollectMessageEntity { PlaformType = CollectPlaformType.Other, MessageType = CollectMessageType.Image, MessageContent = new Uri(image).AbsoluteUri };

            QueueHelper.ExcuteSendMessage_New(message, new List<string> { "10002@chatroom" });

            string[] fields = SendLog().Single().Split('\t');
            Assert.Equal(new[] { "10002@chatroom", "image" }, fields.Skip(1).Take(2));
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(fields[3]));
        }

        [Fact]
        public void ExcuteSendMessage_New_SendsNothingWhenTheSwitchIsOff()
        {
            IniHelper.WriteIniKey(LocalConfigConstant.DemoIniPath, LocalConfigConstant.IsAllowSendMessageOn, "false");
            var message = new CollectMessageEntity { PlaformType = CollectPlaformType.Other, MessageType = CollectMessageType.Text, MessageContent = "不发送" };

            QueueHelper.ExcuteSendMessage_New(message, new List<string> { "10001@chatroom" });

            Assert.Empty(SendLog());
        }
    }
}
