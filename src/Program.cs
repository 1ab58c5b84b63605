/*
 * Starts the robot in a fixed order. It reads the software details and server address from the ini
 * file and fetches the logo. It then logs in, returning at once on failure. Next it loads the
 * collect groups, the first WeChat account with its groups, and that account's send relations.
 * Finally it attaches the socket handler before starting the socket service. The main window then
 * runs until closed, after which the program logs out.
 */
using Hyg.Common.OtherTools;
using Hyg.Common.WeChatTools;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SimpleRobot
{
    internal static class Program
    {
        /// <summary>
        /// 启动：读取配置，登录，加载采集群与微信群，连接WebSocket，打开选择发送源窗口
        /// </summary>
        /// <param name="args">用户名 密码（可省略，省略时使用上次登录保存的账号）</param>
        [STAThread]
        private static void Main(string[] args)
        {
            string configFile = SoftBasicInfo.configFile;
            CommonCache.OperateUrl = IniHelper.GetIniKeyValue(configFile, "OperateUrl");
            CommonCache.softInfoEntity = new SoftInfoEntity
            {
                xid = IniHelper.GetIniKeyValue(configFile, "SoftXid"),
                name = IniHelper.GetIniKeyValue(configFile, "SoftName"),
                logo = IniHelper.GetIniKeyValue(configFile, "SoftLogo")
            };
            Image image = null;
            // DownImageByLogo returns the icon and fills the image through the ref argument. The
            // forms later read SoftLogo as their icon, so this must run before any of them opens.
            CommonCache.softInfoEntity.SoftLogo = IconHelper.DownImageByLogo(CommonCache.softInfoEntity.logo, ref image);
            CommonCache.softInfoEntity.SoftImage = image;
            DeviceInfoHelper.GetDeviceInfo();

            // Both arguments are needed to override the ini. With only one argument, the saved
            // user name and password are used.
            string username = args.Length >= 2 ? args[0] : IniHelper.GetIniKeyValue(configFile, "UserName");
            string password = args.Length >= 2 ? args[1] : IniHelper.GetIniKeyValue(configFile, "Password");
            if (!RequstDataOperate.UserLogin(username, password))
                return;

            ManageCenter.Instance.collectQunList = RequstDataOperate.GetCollectQun();
            // Only the first logged-in account is used. With none, robot_QunInfoList keeps its
            // empty default and the relations are not fetched.
            ManageCenter.Instance.weChat_UserInfo = CommonCacheConfig.Login_WeChat_UserInfo.FirstOrDefault();
            if (ManageCenter.Instance.weChat_UserInfo != null)
            {
                ManageCenter.Instance.robot_QunInfoList = ManageCenter.Instance.weChat_UserInfo.groups
                    .Select(t => new Robot_QunInfoEntity { wxid = t.wxid, nickname = t.nickname, qunmembercount = t.qunmembercount }).ToList();
                // Fetched with the arguments 1 and 50. SetSendQun repeats the same call to reload
                // the relations after each edit.
                CommonCache.collect_SendRelationEntities = RequstDataOperate.GetCollect_SendRelation(ManageCenter.Instance.weChat_UserInfo.wxid, 1, 50);
            }

            SocketHelper socketHelper = new SocketHelper();
            socketHelper.AddSocketLogs += ManageCenter.Instance.ReceiveSocketMessage;
            socketHelper.InitSocketService();

            Application.Run(new SelectSendSource());
            RequstDataOperate.LoginOut();
        }
    }
}
