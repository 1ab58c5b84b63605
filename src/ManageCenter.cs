using Hyg.Common.WeChatTools;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System.Collections.Generic;

namespace SimpleRobot
{
    /// <summary>
    /// 管理中心：程序运行时共享的数据
    /// </summary>
    public class ManageCenter
    {
        public static ManageCenter Instance { get; } = new ManageCenter();

        /// <summary>
        /// 采集群信息，与CommonCache.collectQunList是同一个列表
        /// </summary>
        public List<CollectQunEntity> collectQunList
        {
            get { return CommonCache.collectQunList; }
            set { CommonCache.collectQunList = value; }
        }

        /// <summary>
        /// 当前采集账号的微信群
        /// </summary>
        public List<Robot_QunInfoEntity> robot_QunInfoList { get; set; } = new List<Robot_QunInfoEntity>();

        /// <summary>
        /// 当前采集账号
        /// </summary>
        public WeChatUserInfo weChat_UserInfo { get; set; }
    }
}
