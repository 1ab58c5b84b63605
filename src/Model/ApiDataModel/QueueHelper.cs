/*
 * Sends queued content to WeChat groups from every logged-in account, and only while an ini switch
 * is on. ExcuteSendMessage takes composed items and dispatches on M_Type; ExcuteSendMessage_New
 * takes collected messages and dispatches on platform. For the TaoBao, Jd and Pdd types both hand
 * off to ConvertLinkBySendOrder or ConvertLinkBySendOrder_New, which request a converted link for
 * an item ID and rewrite the text before sending. Random sleeps pace the sends, so each call
 * blocks its thread for the whole loop. The entry methods log exceptions instead of rethrowing,
 * and ConvertLinkBySendOrder_New has no handler of its own.
 */
using Hyg.Common;
using Hyg.Common.Model;
using Hyg.Common.OtherTools;
using Hyg.Common.WeChatTools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using SimpleRobot.Model.ApiDataModel;
namespace SimpleRobot.Model.ApiDataModel
{
    /// <summary>
    /// 队列操作帮助类
    /// </summary>
    public class QueueHelper
    {
        /// <summary>
        /// 执行发送信息操作(不包里商品转链操作)
        /// </summary>
        /// <param name="robot_MessageContent_QunFa_Entity"></param>
        /// <param name="qun_wxidList"></param>
        public static void ExcuteSendMessage(Robot_MessageContent_QunFa_Entity robot_MessageContent_QunFa_Entity, List<string> qun_wxidList)
        {
            // One try wraps every account and group, so an exception on one send stops all
            // remaining sends and is only logged.
            try
            {
                // The switch is read from the ini file again on every call, so a change takes
                // effect on the next call; any value other than exactly "true" turns sending off.
                bool IsAllow = IniHelper.GetIniKeyValue(LocalConfigConstant.DemoIniPath, LocalConfigConstant.IsAllowSendMessageOn) == "true";
                if (!IsAllow)
                    return;

                // Accounts form the outer loop and groups the inner one: with 2 accounts and 3
                // groups there are 6 sends, and the first account finishes all its groups before
                // the second starts.
                foreach (var tmpAcount in CommonCacheConfig.Login_WeChat_UserInfo)//循环所有微信账户
                {
                    for (int m = 0; m < qun_wxidList.Count; m++)
                    {
                        string tmpQun_Wxid = qun_wxidList[m];
                        switch (robot_MessageContent_QunFa_Entity.M_Type)
                        {
                            case QunFaMessageType.ImageMessage:
                                // The file is downloaded again for every account and group pair,
                                // whereas ExcuteSendMessage_New downloads once before its loops.
                                WeChatTools.SendImageMsg(tmpAcount.wx_clientid, tmpQun_Wxid, DataConvertHelper.DownFile(robot_MessageContent_QunFa_Entity.ImageUrl));
                                break;
                            case QunFaMessageType.VideoMessage:
                                WeChatTools.SendVideoMsg(tmpAcount.wx_clientid, tmpQun_Wxid, DataConvertHelper.DownFile(robot_MessageContent_QunFa_Entity.VideoUrl));
                                break;
                            // These cases go through ConvertLinkBySendOrder, which also sends
                            // ImageUrl and VideoUrl when set, so one group can receive several
                            // messages here.
                            case QunFaMessageType.TaobaoMessage://发送淘宝消息
                                ConvertLinkBySendOrder(tmpAcount.wx_clientid, PlaformType.TaoBao, tmpQun_Wxid, robot_MessageContent_QunFa_Entity);
                                break;
                            case QunFaMessageType.JdMessage://发送京东消息
                                ConvertLinkBySendOrder(tmpAcount.wx_clientid, PlaformType.Jd, tmpQun_Wxid, robot_MessageContent_QunFa_Entity);
                                break;
                            case QunFaMessageType.PddMessage://发送拼多多消息
                                ConvertLinkBySendOrder(tmpAcount.wx_clientid, PlaformType.Pdd, tmpQun_Wxid, robot_MessageContent_QunFa_Entity);
                                break;
                            // An M_Type value not matched by any case sends nothing, but the delay
                            // below still runs.
                            case QunFaMessageType.OtherMessage:
                                WeChatTools.SendTextMsg(tmpAcount.wx_clientid, tmpQun_Wxid, robot_MessageContent_QunFa_Entity.TextContent);
                                break;
                        }
                        // Runs after every group, including the last one, so 6 sends bring 6
                        // delays.
                        TaskHelper.Sleep(RandomHelper.GetRandomSecond(20, 40));
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("按照发单机器人发送信息异常", ex);
            }
        }

        /// <summary>
        /// 执行发送信息操作(不包里商品转链操作)
        /// </summary>
        /// <param name="collectMessageEntity"></param>
        /// <param name="qun_wxidList"></param>
        public static void ExcuteSendMessage_New(CollectMessageEntity collectMessageEntity, List<string> qun_wxidList)
        {
            try
            {
                bool IsAllow = IniHelper.GetIniKeyValue(LocalConfigConstant.DemoIniPath, LocalConfigConstant.IsAllowSendMessageOn) == "true";
                if (!IsAllow)
                    return;

                // Stays empty for Text and for every platform other than Other; only the Other
                // media types fill it.
                string localfilepath = "";
                switch (collectMessageEntity.PlaformType)
                {
                    case CollectPlaformType.Other:
                        // When MessageContent is empty nothing is downloaded, and the send switch
                        // below receives an empty path for media types.
                        if (!DataConvertHelper.IsEmpty(collectMessageEntity.MessageContent))
                        {
                            switch (collectMessageEntity.MessageType)
                            {
                                case CollectMessageType.Text:
                                    break;
                                case CollectMessageType.Image:
                                    // Downloading once, before the loops, lets every account and
                                    // group reuse the same local file.
                                    localfilepath = DataConvertHelper.DownFile(collectMessageEntity.MessageContent);
                                    break;
                                case CollectMessageType.Video:
                                    localfilepath = DataConvertHelper.DownMp4File(collectMessageEntity.MessageContent);
                                    break;
                                case CollectMessageType.Gif:
                                    localfilepath = DataConvertHelper.DownGif(collectMessageEntity.MessageContent);
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }

                // Same account-then-group order as ExcuteSendMessage.
                foreach (var tmpAcount in CommonCacheConfig.Login_WeChat_UserInfo)//循环所有微信账户
                {
                    for (int m = 0; m < qun_wxidList.Count; m++)
                    {
                        string tmpQun_Wxid = qun_wxidList[m];
                        // A platform type other than the four tested falls through every branch
                        // and sends nothing, though the delay still applies.
                        if (collectMessageEntity.PlaformType == CollectPlaformType.TaoBao)
                        {
                            ConvertLinkBySendOrder_New(tmpAcount.wx_clientid, PlaformType.TaoBao, tmpQun_Wxid, collectMessageEntity);
                        }
                        else if (collectMessageEntity.PlaformType == CollectPlaformType.JD)
                        {
                            ConvertLinkBySendOrder_New(tmpAcount.wx_clientid, PlaformType.Jd, tmpQun_Wxid, collectMessageEntity);
                        }
                        else if (collectMessageEntity.PlaformType == CollectPlaformType.PDD)
                        {
                            ConvertLinkBySendOrder_New(tmpAcount.wx_clientid, PlaformType.Pdd, tmpQun_Wxid, collectMessageEntity);
                        }
                        else if (collectMessageEntity.PlaformType == CollectPlaformType.Other)
                        {
                            switch (collectMessageEntity.MessageType)
                            {
                                case CollectMessageType.Text:
                                    WeChatTools.SendTextMsg(tmpAcount.wx_clientid, tmpQun_Wxid, collectMessageEntity.MessageContent);
                                    break;
                                case CollectMessageType.Image:
                                    WeChatTools.SendImageMsg(tmpAcount.wx_clientid, tmpQun_Wxid, localfilepath);
                                    break;
                                case CollectMessageType.Video:
                                    WeChatTools.SendVideoMsg(tmpAcount.wx_clientid, tmpQun_Wxid, localfilepath);
                                    break;
                                case CollectMessageType.Gif:
                                    WeChatTools.SendGifMsg(tmpAcount.wx_clientid, tmpQun_Wxid, localfilepath);
                                    break;
                            }
                        }

                        // Skips the delay after each account's last group, so 3 groups give 2
                        // delays per account, with no delay between one account's last group and
                        // the next account's first.
                        if(m!=qun_wxidList.Count-1)
                            TaskHelper.Sleep(RandomHelper.GetRandomSecond(10, 20));
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("根据归集机器人发送消息异常", ex);
            }
        }


        /// <summary>
        /// 转链并发送 针对发单
        /// </summary>
        /// <param name="dwclientid"></param>
        /// <param name="plaformType"></param>
        /// <param name="group_id"></param>
        /// <param name="robot_MessageContent_QunFa_Entity"></param>
        /// <returns></returns>
        public static bool ConvertLinkBySendOrder(uint dwclientid, PlaformType plaformType, string group_id, Robot_MessageContent_QunFa_Entity robot_MessageContent_QunFa_Entity)
        {
            // Becomes true only when the conversion reply has code 1; media already sent does not
            // count.
            bool IsSuccess = false;
            try
            {
                // Image and video go out before conversion and whatever its outcome, each followed
                // by a delay from GetRandomTimeByConfig.
                if (!DataConvertHelper.IsEmpty(robot_MessageContent_QunFa_Entity.ImageUrl))
                {
                    WeChatTools.SendImageMsg(dwclientid, group_id, DataConvertHelper.DownFile(robot_MessageContent_QunFa_Entity.ImageUrl));
                    TaskHelper.Sleep(RandomHelper.GetRandomTimeByConfig());
                }

                if (!DataConvertHelper.IsEmpty(robot_MessageContent_QunFa_Entity.VideoUrl))
                {
                    WeChatTools.SendVideoMsg(dwclientid, group_id, DataConvertHelper.DownFile(robot_MessageContent_QunFa_Entity.VideoUrl));
                    TaskHelper.Sleep(RandomHelper.GetRandomTimeByConfig());
                }

                // Without an ItemID only media is sent and the method returns false, even when
                // TextContent is set.
                if (!DataConvertHelper.IsEmpty(robot_MessageContent_QunFa_Entity.ItemID))
                {
                    CommonResponse commonResponse = RequstDataOperate.GoodConvertLink(plaformType, robot_MessageContent_QunFa_Entity.ItemID);
                    // With any other code no text is sent at all.
                    if (commonResponse.code == 1)
                    {
                        var converinfo = DataConvertHelper.ToJsonObject<Robot_EventResponseEntity>(commonResponse.data.ToString());
                        IsSuccess = true;
                        string sendmsg = robot_MessageContent_QunFa_Entity.TextContent;
                        // With text present, links are only handled when the reply has item_url;
                        // without it the original text is sent unchanged.
                        if (!DataConvertHelper.IsEmpty(robot_MessageContent_QunFa_Entity.TextContent))
                        {
                            if (converinfo.result.ContainsKey("item_url"))
                            {
                                // Replacing the pwd needs PwdConvert 1, the TaoBao type and
                                // shop_short in the reply; e.g. "buy ABC" with OldPwd "ABC"
                                // becomes "buy " followed by the shop_short value, and with an
                                // empty OldPwd the text stays unchanged and gets no link line.
                                if (robot_MessageContent_QunFa_Entity.PwdConvert == 1 && PlaformType.TaoBao == plaformType && converinfo.result.ContainsKey("shop_short"))
                                {
                                    if (!DataConvertHelper.IsEmpty(robot_MessageContent_QunFa_Entity.OldPwd))
                                        sendmsg = sendmsg.Replace(robot_MessageContent_QunFa_Entity.OldPwd, converinfo.result["shop_short"]);
                                }
                                else
                                {
                                    // In every other case the old pwd is removed and the item link
                                    // is appended on a new line.
                                    if (!DataConvertHelper.IsEmpty(robot_MessageContent_QunFa_Entity.OldPwd))
                                        sendmsg = sendmsg.Replace(robot_MessageContent_QunFa_Entity.OldPwd, "");
                                    sendmsg = sendmsg + "\r\n物品购买链接：" + converinfo.result["item_url"];
                                }
                            }
                        }
                        else
                        {
                            // With empty text the message is just the link line.
                            sendmsg = sendmsg + "\r\n物品购买链接：" + converinfo.result["item_url"];
                        }

                        if (!string.IsNullOrWhiteSpace(sendmsg))
                            WeChatTools.SendTextMsg(dwclientid, group_id, sendmsg);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("发单物品转链异常", ex);
            }
            // True whenever conversion succeeded, even if the text send was skipped or threw and
            // was logged.
            return IsSuccess;
        }

        /// <summary>
        /// (新)转链并发送 针对归集数据
        /// </summary>
        /// <param name="dwclientid"></param>
        /// <param name="plaformType"></param>
        /// <param name="group_id"></param>
        /// <param name="collectMessageEntity"></param>
        /// <returns></returns>
        public static bool ConvertLinkBySendOrder_New(uint dwclientid, PlaformType plaformType, string group_id, CollectMessageEntity collectMessageEntity)
        {
            bool IsSuccess = false;
            // Only the first entry of CollectGoodList is converted; any later goods are ignored.
            if (!DataConvertHelper.IsEmpty(collectMessageEntity) && collectMessageEntity.CollectGoodList.Count > 0)
            {
                var collectGoodInfo = collectMessageEntity.CollectGoodList[0];
                if (!DataConvertHelper.IsEmpty(collectGoodInfo.ItemID))
                {
                    CommonResponse commonResponse = RequstDataOperate.GoodConvertLink(plaformType, collectGoodInfo.ItemID);
                    if (commonResponse.code == 1)
                    {
                        // Set before item_url is checked, so a reply without item_url returns true
                        // while sending nothing.
                        IsSuccess = true;
                        var converinfo = DataConvertHelper.ToJsonObject<Robot_EventResponseEntity>(commonResponse.data.ToString());
                        if (converinfo.result.ContainsKey("item_url"))
                        {
                            string item_url = converinfo.result["item_url"];
                            // Starts from InitMessageContent, not the MessageContent used for
                            // Other messages.
                            string sendmsg = collectMessageEntity.InitMessageContent;
                            switch (collectGoodInfo.GoodModel)
                            {
                                // Appends a link line; e.g. "Deal" becomes "Deal", a line break,
                                // then "物品购买链接：" and the item_url.
                                case CollectGoodMode.Mode_ID:
                                    sendmsg = sendmsg + "\r\n物品购买链接：" + item_url;
                                    break;
                                case CollectGoodMode.Mode_Pwd:
                                    // With no shop_short in the reply, the pwd is removed and the
                                    // link line added, as in ConvertLinkBySendOrder.
                                    // string.Replace throws when CollectGoodPwd is null or empty.
                                    if (converinfo.result.ContainsKey("shop_short"))
                                        sendmsg = sendmsg.Replace(collectGoodInfo.CollectGoodPwd, converinfo.result["shop_short"]);
                                    else
                                        sendmsg = sendmsg.Replace(collectGoodInfo.CollectGoodPwd, "") + "\r\n物品购买链接：" + item_url;
                                    break;
                                // An empty message becomes just the link line; otherwise
                                // CollectGoodUrl inside the text is swapped for item_url in place.
                                case CollectGoodMode.Mode_Link:
                                    if (DataConvertHelper.IsEmpty(sendmsg))
                                        sendmsg = sendmsg + "\r\n物品购买链接：" + item_url;
                                    else
                                        sendmsg = sendmsg.Replace(collectGoodInfo.CollectGoodUrl, item_url);
                                    break;
                                // Any other GoodModel sends InitMessageContent unchanged.
                                default:
                                    break;
                            }
                            if (!string.IsNullOrWhiteSpace(sendmsg))
                                WeChatTools.SendTextMsg(dwclientid, group_id, sendmsg);
                        }
                    }
                }
            }
            return IsSuccess;
        }
    }
}
