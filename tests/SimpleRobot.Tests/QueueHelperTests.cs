/*
 * Exercises QueueHelper's send paths against the send log file. The assertions read that log as
 * one tab-separated line per message: client id, target, kind, then content. Each test starts with
 * an empty log and with the send switch in the demo ini turned on. ExcuteSendMessage_New is
 * checked for text, for images fetched from a URI and saved locally, and for the switch being off.
 * ConvertLinkBySendOrder and its _New form are checked for how they rewrite item codes and links
 * before sending.
 */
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
            // File.Delete raises no error when the file is absent, so the first test needs no
            // existing log.
            File.Delete(WeChatTools.SendLogPath);
            IniHelper.WriteIniKey(LocalConfigConstant.DemoIniPath, LocalConfigConstant.IsAllowSendMessageOn, "true");
        }

        public void Dispose()
        {
            // Turns the switch back on so the test that switches it off does not silence the tests
            // after it.
            IniHelper.WriteIniKey(LocalConfigConstant.DemoIniPath, LocalConfigConstant.IsAllowSendMessageOn, "true");
        }

        /// <summary>
        /// Also used by ManageCenterTests. A missing log reads as no lines, which lets waits poll
        /// before the first send.
        /// </summary>
        public static string[] SendLog()
        {
            return File.Exists(WeChatTools.SendLogPath) ? File.ReadAllLines(WeChatTools.SendLogPath) : new string[0];
        }

        [Fact]
        public void ExcuteSendMessage_New_SendsOtherTextThroughEveryAccount()
        {
            var message = new CollectMessageEntity { PlaformType = CollectPlaformType.Other, MessageType = CollectMessageType.Text, MessageContent = "今日好物" };

            QueueHelper.ExcuteSendMessage_New(message, new List<string> { "10001@chatroom" });

            // The expected client id is read from the first logged-in account.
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

            // Single fails unless exactly one line was logged. The fourth field is the local file
            // path, and the byte comparison shows the saved file matches the source image.
            string[] fields = SendLog().Single().Split('\t');
            Assert.Equal(new[] { "10002@chatroom", "image" }, fields.Skip(1).Take(2));
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(fields[3]));
        }

        [Fact]
        public void ExcuteSendMessage_New_SendsNothingWhenTheSwitchIsOff()
        {
            // The switch is read from the ini file rather than from a static field, which is why
            // the constructor and Dispose both write it.
            IniHelper.WriteIniKey(LocalConfigConstant.DemoIniPath, LocalConfigConstant.IsAllowSendMessageOn, "false");
            var message = new CollectMessageEntity { PlaformType = CollectPlaformType.Other, MessageType = CollectMessageType.Text, MessageContent = "不发送" };

            QueueHelper.ExcuteSendMessage_New(message, new List<string> { "10001@chatroom" });

            Assert.Empty(SendLog());
        }
   
        [Fact]
        public void ConvertLinkBySendOrder_SwapsTaoBaoPwd_OrAddsTheLinkLine()
        {
            TestService.Login();
            // Both entities hold their old code in the text with PwdConvert 1. The expected log
            // shows the first platform's code replaced by a new one. The second keeps its text but
            // drops the code and gains a purchase-link line.
            var taobao = new Robot_MessageContent_QunFa_Entity { ItemID = "612345678901", TextContent = "保温杯 ￥Old1￥", OldPwd = "￥Old1￥", PwdConvert = 1 };
            var jd = new Robot_MessageContent_QunFa_Entity { ItemID = "100012345678", TextContent = "耳机 ￥Old2￥", OldPwd = "￥Old2￥", PwdConvert = 1 };

            Assert.True(QueueHelper.ConvertLinkBySendOrder(1, PlaformType.TaoBao, "10001@chatroom", taobao));
            Assert.True(QueueHelper.ConvertLinkBySendOrder(1, PlaformType.Jd, "10001@chatroom", jd));

            // The line break before the link line appears in the log as the escaped characters
            // backslash-r backslash-n.
            Assert.Equal(new[] { "1\t10001@chatroom\ttext\t保温杯 ￥Tb8kQ2aZ￥", "1\t10001@chatroom\ttext\t耳机 \\r\\n物品购买链接：https://u.jd.example/100012345678" }, SendLog());
        }

        [Fact]
        public void ConvertLinkBySendOrder_New_ConvertsByIdPwdAndLinkMode()
        {
            TestService.Login();
            // Builds a message with one good in the given mode. InitMessageContent is the text
            // that gets rewritten.
            CollectMessageEntity Message(CollectGoodMode mode, string text, string pwd = null, string url = null)
            {
                var message = new CollectMessageEntity { PlaformType = CollectPlaformType.PDD, InitMessageContent = text };
                message.CollectGoodList.Add(new CollectGoodEntity { ItemID = "987654321", GoodModel = mode, CollectGoodPwd = pwd, CollectGoodUrl = url });
                return message;
            }

            // By the expected lines: Mode_ID appends a link line, Mode_Pwd replaces the code P0
            // with a short link, and Mode_Link replaces the old URL with the item link.
            QueueHelper.ConvertLinkBySendOrder_New(1, PlaformType.Pdd, "10003@chatroom", Message(CollectGoodMode.Mode_ID, "小号杯"));
            QueueHelper.ConvertLinkBySendOrder_New(1, PlaformType.Pdd, "10003@chatroom", Message(CollectGoodMode.Mode_Pwd, "口令 P0 下单", pwd: "P0"));
            QueueHelper.ConvertLinkBySendOrder_New(1, PlaformType.Pdd, "10003@chatroom", Message(CollectGoodMode.Mode_Link, "链接 http://old 下单", url: "http://old"));
            // A product with no short link: the pwd is taken out and the link line added.
            var noShort = new CollectMessageEntity { PlaformType = CollectPlaformType.JD, InitMessageContent = "口令 J0 下单" };
            noShort.CollectGoodList.Add(new CollectGoodEntity { ItemID = "100087654321", GoodModel = CollectGoodMode.Mode_Pwd, CollectGoodPwd = "J0" });
            QueueHelper.ExcuteSendMessage_New(noShort, new List<string> { "10003@chatroom" });

            // Only the fourth field, the sent content, is compared.
            Assert.Equal(new[]
            {
                "小号杯\\r\\n物品购买链接：https://p.pdd.example/987654321",
                "口令 https://p.pdd.example/s/Pd2Vn 下单",
                "链接 https://p.pdd.example/987654321 下单",
                "口令  下单\\r\\n物品购买链接：https://u.jd.example/100087654321"
            }, SendLog().Select(t => t.Split('\t')[3]));
        }
    }
}
