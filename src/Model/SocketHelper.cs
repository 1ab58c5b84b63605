using Hyg.Common;
using Hyg.Common.OtherTools;
using Newtonsoft.Json;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.Threading;
using WebSocketSharp;

namespace SimpleRobot.Model
{
    /// <summary>
    /// WebSocke连接服务
    /// </summary>
    public class SocketHelper
    {
        /// <summary>
        /// 重连线程
        /// </summary>
        private Thread reConnectThread = null;
        /// <summary>
        /// 心跳线程
        /// </summary>
        private Thread heartThread = null;
        /// <summary>
        /// 重试次数，0表示链接正常
        /// </summary>
        int retryCount = 0;
        /// <summary>
        /// 创建连接服务
        /// </summary>
        public void InitSocketService()
        {
            try
            {
                // Credentials are read from the cache on every call, so each retry builds its URL
                // from the current cached values.
                string url = HygConfig.ApiServiceUrl + string.Format("/robot/socket?token_key={0}&sign={1}&token={2}&timestamp={3}", CommonCache.softInfoEntity.xid, CommonCache.userInfo.sign, CommonCache.userInfo.token, CommonCache.userInfo.timestamp);
                WebSocket ws = new WebSocket(url);
                ws.OnMessage += Ws_OnMessage;
                ws.OnError += Ws_OnError;
                ws.OnClose += Ws_OnClose;

                ws.Connect();

                // Stored only after Connect returns. The heartbeat loop reads
                // CommonCache.webSocket on every tick, so it always pings the newest socket.
                CommonCache.webSocket = ws;

                SendHeartPakeage();
                // retryCount goes back to 0 only when the link is alive. Otherwise it stays above 0
                // and the retry loop tries again.
                if (CommonCache.webSocket.IsAlive) { retryCount = 0; }
            }
            catch (Exception ex) { LogHelper_Robot.WriteLog("创建WebSocke链接出错啦", "出错啦：" + ex.Message); }
        }
        /// <summary>
        /// 链接断开时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ws_OnClose(object sender, CloseEventArgs e)
        {
            // The guard lets only the first close after a live period start a retry round. Closes
            // during retries leave the count alone.
            if (retryCount == 0)
            {
                // Set before ReConnect so the retry loop sees a non-zero count on its next pass.
                retryCount = 1;
                ReConnect();
                LogHelper_Robot.WriteLog("WebSocket链接失败了", "开始重连");
            }
        }
        /// <summary>
        /// 启动断线重连线程
        /// </summary>
        private void ReConnect()
        {
            // Only one retry thread is ever created. Later rounds just set retryCount, and the
            // running loop picks that up.
            if (reConnectThread == null)
            {

                reConnectThread = TaskHelper.ExcuteNewTask(() => {

                    while (true)
                    {
                        if (retryCount > 0)
                        {
                            LogHelper_Robot.WriteDebugLog("SocketTemp:", "第" + retryCount + "次重试中。。。。。");
                            RequstDataOperate.GetPersonInfo();//激活个人信息
                            // The first retry (retryCount 1) runs at once. From retryCount 2 on,
                            // each attempt waits 60 s. While retryCount is 0, the loop polls every
                            // 5 s.
                            if (retryCount > 1) { 
                                Thread.Sleep(1000 * 60);
                            }
                            // Incremented before InitSocketService so that a success can reset it
                            // to 0. Incrementing afterwards would undo that reset.
                            retryCount++;
                            InitSocketService();
                        }
                        else { Thread.Sleep(1000 * 5); }
                    }
                }, 20);
            }
        }
        /// <summary>
        /// 连接发生错误时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ws_OnError(object sender, ErrorEventArgs e)
        {
            LogHelper_Robot.WriteLog("创建WebSocke链接出错啦", "出错啦：" + e.Message);
        }
        /// <summary>
        /// 有数据消息来时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ws_OnMessage(object sender, MessageEventArgs e)
        {
            AddSocketLogs(e.Data);
        }
        /// <summary>
        /// 发送心跳检测包
        /// </summary>
        private void SendHeartPakeage()
        {
            // Only one heartbeat thread is ever created; a retry's new socket is pinged by it.
            if (heartThread != null)
                return;
            heartThread = TaskHelper.ExcuteNewTask(() =>
            {
                while (true)
                {
                    int timestep = 1000 * 50;
                    // A ping goes out every 50 s and is skipped while the link is down.
                    Thread.Sleep(timestep);
                    if (CommonCache.webSocket.IsAlive)
                    {
                        CommonCache.webSocket.Send("ping");
                    }
                }
            }, 20);


        }
        /// <summary>
        /// 收到消息事件
        /// </summary>
        public event AddLogsHandler AddSocketLogs;
        /// <summary>
        /// 事件
        /// </summary>
        /// <param name="s"></param>
        public delegate void AddLogsHandler(string s);
    }
}
