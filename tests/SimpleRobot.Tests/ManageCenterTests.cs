/*
 * Checks push forwarding from end to end. After login, the send relations for one robot account
 * are loaded. A SocketHelper is started with ManageCenter's handler attached, and the test waits
 * until the service records a new socket bind. It then posts a push for one collect group and
 * expects exactly one text line in the send log, for the chat room tied to that group.
 */
using Hyg.Common.OtherTools;
using Hyg.Common.WeChatTools;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace SimpleRobot.Tests
{
    public class ManageCenterTests
    {
        /// <summary>
        /// Polls up to 100 times at 100 ms, roughly ten seconds, then asserts once more so that a
        /// timeout fails the test.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        [Fact]
        public void PushedCollectMessage_IsBoundOnInit_AndForwardedToTheTiedGroupsOnly()
        {
            TestService.Login();
            File.Delete(WeChatTools.SendLogPath);
            CommonCache.collect_SendRelationEntities = RequstDataOperate.GetCollect_SendRelation("wxid_robot_a", 1, 50);
            // Counts earlier binds so the wait below needs a fresh one from this socket, not one
            // left by another test.
            int binds = TestService.Service.Received.TryGetValue("/robot/socket/bind", out var received) ? received.Count : 0;

            SocketHelper socketHelper = new SocketHelper();
            socketHelper.AddSocketLogs += ManageCenter.Instance.ReceiveSocketMessage;
            socketHelper.InitSocketService();
            WaitFor(() => TestService.Service.Received.ContainsKey("/robot/socket/bind") && TestService.Service.Received["/robot/socket/bind"].Count > binds);

            string message = "{\"p_code\":8888,\"user\":{\"room_wxid\":\"col_10001\"},\"result\":{\"PlaformType\":4,\"MessageType\":1,\"MessageContent\":\"推送消息\"}}";
            AjaxRequest.HttpPost(CommonCache.OperateUrl + "/robot/push", "message=" + Uri.EscapeDataString(message), null, "", "");
            WaitFor(() => QueueHelperTests.SendLog().Length > 0);
            // Gives any further sends time to reach the log before the exact comparison.
            Thread.Sleep(500);

            Assert.Equal(new[] { "1\t10001@chatroom\ttext\t推送消息" }, QueueHelperTests.SendLog());
        }
    }
}
