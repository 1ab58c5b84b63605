/*
 * Tests call Login before anything that needs a session. LastReceived reads the latest request the
 * service recorded for a path, by form field name. The HTTP and websocket addresses share one
 * port.
 */
using Hyg.Common;
using RobotServiceStub;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace SimpleRobot.Tests
{
    /// <summary>The service stand-in, started once on a free port, with the program's settings pointed at it.</summary>
    public static class TestService
    {
        public static readonly RobotService Service = Start();

        private static RobotService Start()
        {
            // Port 0 lets the operating system pick a free port. The listener is stopped at once
            // so RobotService can bind the same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            CommonCache.OperateUrl = "http://127.0.0.1:" + port;
            HygConfig.ApiServiceUrl = "ws://127.0.0.1:" + port;
            // Set before any login, since RequstDataOperateTests expects logins to succeed only
            // with this xid.
            CommonCache.softInfoEntity = new SoftInfoEntity { xid = "soft_demo_xid" };
            return new RobotService(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
        }

        public static void Login()
        {
            // Reading Service forces the static initializer, so the URLs are set before the login
            // request goes out.
            Assert.NotNull(Service);
            Assert.True(RequstDataOperate.UserLogin("demo", "demo123"));
        }

        public static string LastReceived(string path, string key)
        {
            var received = Service.Received[path];
            // Throws KeyNotFoundException when nothing has arrived at that path yet.
            return received[received.Count - 1][key];
        }
    }
}
