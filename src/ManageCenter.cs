/*
 * Holds the state shared across the running program in one process-wide instance: the current
 * collecting account, its WeChat groups, and the collect groups, whose property passes straight
 * through to CommonCache. It also dispatches pushed socket messages. ReceiveSocketMessage parses
 * each pushed text and answers the Init push by binding the server's client id. For the two
 * group-send codes it parses the message, picks the send groups related to the message's collect
 * group, and hands both to QueueHelper through TaskHelper.ExcuteNewTask.
 */
using Hyg.Common.OtherTools;
using Hyg.Common.WeChatTools;
using Newtonsoft.Json;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>
        /// 收到WebSocket推送的消息：Init绑定客户端，群发消息转发到采集群对应的发送群
        /// </summary>
        /// <param name="text"></param>
        public void ReceiveSocketMessage(string text)
        {
            SocketCommonEntity socketCommonEntity;
            try
            {
                socketCommonEntity = JsonConvert.DeserializeObject<SocketCommonEntity>(text);
            }
            catch (JsonException)
            {
                // Text that is not valid JSON is dropped here with nothing logged.
                return;
            }
            // The JSON literal null deserialises to null, so it is skipped too.
            if (socketCommonEntity == null)
                return;
            // Any p_code other than these three is ignored.
            switch (socketCommonEntity.p_code)
            {
                case SocketDataType.Init:
                    RequstDataOperate.SubmitSocketBindUserID(socketCommonEntity.KeyValue_Param["client_id"]);
                    break;
                case SocketDataType.common_qunfa_good:
                    // The result part is turned back into JSON text and parsed again into the
                    // typed entity. The older code goes to ExcuteSendMessage, the newer one to
                    // ExcuteSendMessage_New.
                    Robot_MessageContent_QunFa_Entity qunFaEntity = DataConvertHelper.ToJsonObject<Robot_MessageContent_QunFa_Entity>(socketCommonEntity.result.ToString());
                    // The target list is built with ToList before the task starts. A later reload
                    // of the relations therefore does not change this send.
                    List<string> qunFaWxidList = GetSendQunList(socketCommonEntity);
                    TaskHelper.ExcuteNewTask(() => QueueHelper.ExcuteSendMessage(qunFaEntity, qunFaWxidList), 0);
                    break;
                case SocketDataType.new_common_qunfa_good:
                    CollectMessageEntity collectMessageEntity = DataConvertHelper.ToJsonObject<CollectMessageEntity>(socketCommonEntity.result.ToString());
                    List<string> collectWxidList = GetSendQunList(socketCommonEntity);
                    TaskHelper.ExcuteNewTask(() => QueueHelper.ExcuteSendMessage_New(collectMessageEntity, collectWxidList), 0);
                    break;
            }
        }

        /// <summary>
        /// 消息所属采集群（user.room_wxid）对应的发送群
        /// </summary>
        private static List<string> GetSendQunList(SocketCommonEntity socketCommonEntity)
        {
            // Relations are matched by the pushed user's room_wxid against col_group_id. For
            // example, relations A→g1, A→g2 and B→g3 with room_wxid A give [g1, g2]. No match
            // gives an empty list.
            return CommonCache.collect_SendRelationEntities.Where(t => t.col_group_id == socketCommonEntity.user.room_wxid).Select(t => t.group_id).ToList();
        }
    }
}
