/*
 * Holds process-wide mutable state in public static fields (login and device info, flags, a
 * WebSocket and collection lists), plus two classes that shape API reply bodies. Nothing here
 * locks or validates, so any code may read or overwrite these values at any time. CommonResponse
 * is the reply QueueHelper gets from link conversion, where code 1 means success and data is
 * parsed again as JSON.
 */
using Hyg.Common.WeChatTools;
using Newtonsoft.Json;
using System.Collections.Generic;
using WebSocketSharp;

namespace SimpleRobot.Model.ApiDataModel
{
    /// <summary>
    /// 缓存公共类
    /// </summary>
    public class CommonCache
    {
        /// <summary>
        /// 登录用户信息
        /// </summary>
        public static RobotLoginInfo userInfo;


        /// <summary>
        /// 当前设备信息
        /// </summary>
        public static DeviceInfo deviceInfo;

        /// <summary>
        /// 版本信息
        /// </summary>
        public static VersionInfoEntity version = new VersionInfoEntity();

        /// <summary>
        /// 是否登录
        /// </summary>
        public static bool IsLogin = false;

        /// <summary>
        /// 是否调试模式
        /// </summary>
        public static bool IsDebug = false;

        /// <summary>
        /// 是否编辑
        /// </summary>
        public static bool IsEdit = false;

        /// <summary>
        /// WebSocket
        /// </summary>
        public static WebSocket webSocket = null;


        /// <summary>
        /// 软件信息实体
        /// </summary>
        public static SoftInfoEntity softInfoEntity = null;


        /// <summary>
        /// 归集采集数据的群ID
        /// </summary>
        public static string Guan_Default_Collect_QunID = "";


        /// <summary>
        /// Only an initial value: as a public static field that is not readonly, any assignment
        /// replaces it for every reader.
        /// </summary>
        public static string OperateUrl = "https://qun.example";


        /// <summary>
        /// 自动发单Key对应value信息
        /// </summary>
        public static List<Collect_SendRelationEntity> collect_SendRelationEntities = new List<Collect_SendRelationEntity>();
        /// <summary>
        /// 采集群信息
        /// </summary>
        public static List<CollectQunEntity> collectQunList= new List<CollectQunEntity>();
    }


    public class CommonResponse
    {
        /// <summary>
        /// QueueHelper treats 1 as success; any other value skips both conversion handling and the
        /// text send.
        /// </summary>
        public int code { get; set; }

        public int encrypt { get; set; }

        public string msg { get; set; }

        public string time { get; set; }

        public string sign { get; set; }

        public string used_time { get; set; }

        public string reqs { get; set; }


        /// <summary>
        /// Typed as object; QueueHelper calls ToString on it and parses that text into
        /// Robot_EventResponseEntity, so it must hold something whose ToString yields JSON.
        /// </summary>
        public object data { get; set; }
    }

    public class AuthCommonResponse
    {
        public int code { get; set; }
        public string msg { get; set; }
        /// <summary>
        /// A flat string-to-string map, unlike the object-typed data of CommonResponse.
        /// </summary>
        public Dictionary<string, string> data { get; set; }
    }
}
