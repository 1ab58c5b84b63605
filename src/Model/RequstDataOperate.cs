/*
 * Wraps each call from the robot client to its backend HTTP service. A static constructor and
 * UserLogin build all endpoint URLs from one host string. Each other method posts a form-encoded
 * body to one of those URLs and checks that the returned code is 1. On success it either stores
 * data in CommonCache or returns it to the caller. Exceptions are caught inside every method and
 * logged, and a default value is returned, so callers get false, null or an empty list instead of
 * an exception. UserLogin should run first: it swaps the base host and fills CommonCache.userInfo,
 * which SubmitSocketBindUserID reads.
 */
using Hyg.Common.OtherTools;
using Hyg.Common.OtherTools.Toast;
using Newtonsoft.Json;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace SimpleRobot.Model
{
    public class RequstDataOperate
    {
        /// <summary>
        /// Base address for every robot endpoint. It starts as CommonCache.OperateUrl and is
        /// replaced in UserLogin by the api_host value that the auth call returns.
        /// </summary>
        private static string host;
        /// <summary>
        /// These URL fields are plain strings concatenated from host when InitApiUrl runs. They do
        /// not follow later changes to host unless InitApiUrl is called again.
        /// </summary>
        private static string api_url_user_login;
        private static string api_url_submit_log;
        private static string api_url_update_quninfo;
        private static string api_url_get_personinfo;
        private static string api_url_socket_binduser;
        private static string api_url_get_good_id;
        private static string api_url_get_good_info;
        private static string api_url_get_keywordInfo;
        private static string api_user_loginout;
        private static string api_url_get_col_group_list;
        private static string api_url_get_collect_log;
        private static string api_url_get_send_qun_by_collect_qun_id;
        private static string api_url_get_collect_send_relation;
        private static string api_url_edit_send_qun;
        private static string api_url_submit_qun_statistic;

        /// <summary>
        /// Runs before any static member is used, so every URL field holds a usable value based on
        /// OperateUrl even before a login has switched hosts.
        /// </summary>
        static RequstDataOperate()
        {
            host = CommonCache.OperateUrl;
            InitApiUrl();
        }

        private static void InitApiUrl()
        {
            api_url_user_login = host + "/robot/user/login";
            api_url_submit_log = host + "/robot/log/submit";
            api_url_update_quninfo = host + "/robot/group/update";
            api_url_get_personinfo = host + "/robot/user/info";
            api_url_socket_binduser = host + "/robot/socket/bind";
            api_url_get_good_id = host + "/robot/good/parse";
            api_url_get_good_info = host + "/robot/good/convert";
            api_url_get_keywordInfo = host + "/robot/good/keyword";
            api_user_loginout = host + "/robot/user/logout";
            api_url_get_col_group_list = host + "/robot/collect/group_list";
            api_url_get_collect_log = host + "/robot/collect/log";
            api_url_get_send_qun_by_collect_qun_id = host + "/robot/collect/send_group";
            api_url_get_collect_send_relation = host + "/robot/collect/relation";
            api_url_edit_send_qun = host + "/robot/collect/edit_send_group";
            api_url_submit_qun_statistic = host + "/robot/statistic/submit";
        }

        /// <summary>
        /// Two-step login. First it posts the soft xid to the auth endpoint to learn which host to
        /// use, then it rebuilds the URLs and posts the credentials. It returns true only when the
        /// login data parses into a non-null RobotLoginInfo.
        /// </summary>
        public static bool UserLogin(string username, string password)
        {
            bool isSuccess = false;
            try
            {
                // This uses CommonCache.OperateUrl directly rather than host, so the auth request
                // always goes to the configured address, even after an earlier login moved host
                // elsewhere.
                string authContent = AjaxRequest.HttpPost(CommonCache.OperateUrl + "/api/soft/auth", string.Format("xid={0}", CommonCache.softInfoEntity.xid), null, "", "");
                AuthCommonResponse authResponse = JsonConvert.DeserializeObject<AuthCommonResponse>(authContent);
                if (authResponse.code != 1)
                {
                    MessageBoxExtend.ErrorMessage(authResponse.msg);
                    return isSuccess;
                }
                // The + "" turns the object value into a string. A null api_host therefore becomes
                // an empty host, and the URLs turn into bare paths such as "/robot/user/login".
                if (authResponse.data.Keys.Contains("api_host"))
                {
                    host = authResponse.data["api_host"] + "";
                    InitApiUrl();
                }
                else
                {
                    MessageBoxExtend.ErrorMessage("获取接口地址失败");
                    return isSuccess;
                }
                // Username and password are URL-encoded, so characters such as '&' or '=' in a
                // password cannot split the form body into extra fields.
                CommonResponse loginResponse = AjaxRequest_Robot.HttpPost(api_url_user_login, string.Format("username={0}&password={1}", HttpUtility.UrlEncode(username), HttpUtility.UrlEncode(password)), true, null, "");
                if (loginResponse.code != 1)
                {
                    MessageBoxExtend.ErrorMessage(loginResponse.msg);
                }
                else
                {
                    // The data object is turned back into JSON text with ToString and then
                    // deserialized into the typed login model.
                    RobotLoginInfo loginInfo = JsonConvert.DeserializeObject<RobotLoginInfo>(loginResponse.data.ToString());
                    if (loginInfo != null)
                    {
                        isSuccess = true;
                        // Cached user info and the login flag are set together, and the
                        // credentials are written to the ini config only on this success path.
                        CommonCache.userInfo = loginInfo;
                        CommonCache.IsLogin = true;
                        IniHelper.WriteIniKey(SoftBasicInfo.configFile, "UserName", username);
                        IniHelper.WriteIniKey(SoftBasicInfo.configFile, "Password", password);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper_Robot.WriteException("", ex, "", true);
            }
            return isSuccess;
        }

        /// <summary>
        /// Reads CommonCache.userInfo.id, so it needs a completed login. Without one, the null
        /// dereference is caught and logged like any other failure.
        /// </summary>
        public static void SubmitSocketBindUserID(string client_id)
        {
            try
            {
                CommonResponse response = AjaxRequest_Robot.HttpPost(api_url_socket_binduser, string.Format("client_id={0}&user_id={1}", client_id, CommonCache.userInfo.id), true, null, "");
                if (response.code != 1)
                {
                    // Turning a non-1 code into an exception sends server-side failures through
                    // the same logging call as transport errors.
                    throw new Exception(response.msg);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
        }

        /// <summary>
        /// The JSON is URL-encoded before being placed in the group_data field. CommonCache.IsEdit
        /// is cleared only when the server reports success, so after a failed submit it stays as it
        /// was.
        /// </summary>
        public static void UpdateWXGroup(string jsonData)
        {
            try
            {
                CommonResponse response = AjaxRequest_Robot.HttpPost(api_url_update_quninfo, "group_data=" + DataConvertHelper.ToUrlEncode(jsonData, false), true, null, "");
                if (response.code == 1)
                {
                    CommonCache.IsEdit = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper_Robot.WriteException("", ex, "", true);
            }
        }

        public static void GetPersonInfo()
        {
            try
            {
                CommonResponse response = AjaxRequest_Robot.HttpPost(api_url_get_personinfo, "", true, null, "");
                // The empty check comes before reading response.code, so a missing response ends
                // in a debug log entry instead of an exception.
                if (DataConvertHelper.IsEmpty(response))
                {
                    LogHelper.WriteDebugLog("", "");
                    return;
                }
                if (response.code != 1)
                {
                    MessageBoxExtend.ErrorMessage(response.msg);
                }
                else
                {
                    RobotLoginInfo loginInfo = JsonConvert.DeserializeObject<RobotLoginInfo>(response.data.ToString());
                    // The cached user info is replaced only when parsing gives a non-empty object,
                    // so a bad payload keeps the previous profile.
                    if (!DataConvertHelper.IsEmpty(loginInfo))
                    {
                        CommonCache.userInfo = loginInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper_Robot.WriteException("", ex, "", true);
            }
        }

        /// <summary>
        /// log_info is Base64-encoded and then URL-encoded, because Base64 output can hold '+', '/'
        /// and '=' that would otherwise be misread in the form body. The level value is sent twice,
        /// as both level and type. The os field falls back to an empty string when deviceInfo is
        /// null.
        /// </summary>
        public static void SubmitLogInfo(int level, string log_info)
        {
            try
            {
                AjaxRequest_Robot.HttpPost(api_url_submit_log, string.Format("version={0}&level={1}&os={2}&log_info={3}&type={4}",
                    CommonCache.version.version,
                    level,
                    CommonCache.deviceInfo == null ? "" : CommonCache.deviceInfo.Win32_OperatingSystem,
                    HttpUtility.UrlEncode(Base64Helper.EncodeBase64(log_info, "")),
                    level.ToString()), true, null, "");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks the server to extract an item id from content for the given platform. itemid is
        /// assigned only when the reply contains item_id, so on failure the caller's original value
        /// is left unchanged. For example, ispwd = true gives the field "is_pwd=1".
        /// </summary>
        public static bool ParseTPwd(PlaformType plaformType, string content, ref string itemid, bool ispwd = false)
        {
            bool isSuccess = false;
            try
            {
                CommonResponse response = AjaxRequest_Robot.HttpPost(api_url_get_good_id, string.Format("plaform_type={0}&content={1}&is_pwd={2}", (int)plaformType, HttpUtility.UrlEncode(content), ispwd ? 1 : 0), true, null, "");
                if (response.code != 1)
                {
                    throw new Exception("" + response.msg);
                }
                Dictionary<string, string> data = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.data.ToString());
                if (data.ContainsKey("item_id"))
                {
                    itemid = data["item_id"];
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                // The original content is passed as the log context, so the failing input can be
                // seen in the exception log.
                LogHelper.WriteException("", ex, content);
            }
            return isSuccess;
        }

        /// <summary>
        /// Returns the raw response for the caller to inspect. The result is null only if the
        /// request throws.
        /// </summary>
        public static CommonResponse SubmitKeyWordInfo(string keyword)
        {
            CommonResponse response = null;
            try
            {
                response = AjaxRequest_Robot.HttpPost(api_url_get_keywordInfo, string.Format("keyword={0}", HttpUtility.UrlEncode(keyword)), true, null, "");
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
            return response;
        }

        /// <summary>
        /// The keyword argument is sent as item_id and, unlike in SubmitKeyWordInfo, it is not
        /// URL-encoded. The result is null if the request throws.
        /// </summary>
        public static CommonResponse GoodConvertLink(PlaformType plaformType, string keyword)
        {
            CommonResponse response = null;
            try
            {
                response = AjaxRequest_Robot.HttpPost(api_url_get_good_info, string.Format("plaform_type={0}&item_id={1}", (int)plaformType, keyword), true, null, "");
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
            return response;
        }

        /// <summary>
        /// Same pattern as GetPersonInfo: a missing response is debug-logged, and a non-1 code is
        /// raised so that it gets logged.
        /// </summary>
        public static void LoginOut()
        {
            try
            {
                CommonResponse response = AjaxRequest_Robot.HttpPost(api_user_loginout, "", true, null, "");
                if (DataConvertHelper.IsEmpty(response))
                {
                    LogHelper.WriteDebugLog("", "");
                    return;
                }
                if (response.code != 1)
                {
                    throw new Exception(response.msg);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
        }

        /// <summary>
        /// Converts raw result text into a CommonResponse through DecryptParam. It returns null if
        /// that conversion throws.
        /// </summary>
        public static CommonResponse ConvertApiData(string resultContent)
        {
            CommonResponse response = null;
            try
            {
                response = DecryptParam.ConvertCommonResponse(resultContent);
            }
            catch (Exception ex)
            {
                LogHelper_Robot.WriteException("", ex, "", true);
            }
            return response;
        }

        /// <summary>
        /// Builds one list with official groups first (isguanfang = 1) and the user's own groups
        /// after them (isguanfang = 0). If several official groups have is_default = 1, the last
        /// one wins as Guan_Default_Collect_QunID. On failure the list comes back empty, or holds
        /// the items added before the exception, but it is never null.
        /// </summary>
        public static List<CollectQunEntity> GetCollectQun()
        {
            List<CollectQunEntity> qunList = new List<CollectQunEntity>();
            try
            {
                CommonResponse response = AjaxRequest_Robot.HttpPost(api_url_get_col_group_list, "", true, null, "");
                if (response.code == 1)
                {
                    CollectQunData qunData = DataConvertHelper.ToJsonObject<CollectQunData>(response.data.ToString());
                    if (qunData.official_list.Count > 0)
                    {
                        foreach (CollectQunEntity officialQun in qunData.official_list)
                        {
                            officialQun.isguanfang = 1;
                            qunList.Add(officialQun);
                            if (officialQun.is_default == 1)
                            {
                                CommonCache.Guan_Default_Collect_QunID = officialQun.group_id;
                            }
                        }
                    }
                    if (qunData.list.Count > 0)
                    {
                        foreach (CollectQunEntity ownQun in qunData.list)
                        {
                            ownQun.isguanfang = 0;
                            qunList.Add(ownQun);
                        }
                    }
                }
                else
                {
                    LogHelper.WriteLog("", response.msg);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
            return qunList;
        }

        /// <summary>
        /// Unlike GetCollectQun, this returns null on any failure, so callers must check for null.
        /// The query values are concatenated without encoding.
        /// </summary>
        public static List<CollectGoodsDetailEntity> GetCollectLog(int pageno, int page_size, string group_id, int type)
        {
            List<CollectGoodsDetailEntity> goodsList = null;
            try
            {
                CommonResponse response = AjaxRequest_Robot.HttpPost(api_url_get_collect_log, "group_id=" + group_id + "&pageno=" + pageno + "&page_size=" + page_size + "&type=" + type, true, null, "");
                if (response.code == 1)
                {
                    CollectGoodsList goodsData = DataConvertHelper.ToJsonObject<CollectGoodsList>(response.data.ToString());
                    goodsList = goodsData.list;
                }
                else
                {
                    LogHelper.WriteLog("", response.msg);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
            return goodsList;
        }

        /// <summary>
        /// Sends the request and discards the response, so only exceptions leave any trace, in the
        /// log.
        /// </summary>
        public static void GetSendQunByCollectQunID(string CollectQunID)
        {
            try
            {
                AjaxRequest_Robot.HttpPost(api_url_get_send_qun_by_collect_qun_id, "collect_group_id=" + CollectQunID, true, null, "");
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
        }

        /// <summary>
        /// Public entry point for the paged fetch. It starts from an empty list and returns every
        /// relation gathered across pages.
        /// </summary>
        public static List<Collect_SendRelationEntity> GetCollect_SendRelation(string current_wxid, int pageNo, int pageSize)
        {
            List<Collect_SendRelationEntity> relationList = new List<Collect_SendRelationEntity>();
            GetCollectSendRelationData(ref relationList, current_wxid, pageNo, pageSize);
            return relationList;
        }

        /// <summary>
        /// Fetches one page, appends it, and recurses with the next page number while pages keep
        /// coming back full. With pageSize 20 and pages of 20, 20 and 7 items, it makes three
        /// requests and gathers 47 entities. If the total is an exact multiple of pageSize, a final
        /// request returns zero items and stops the recursion. A failure on a later page is logged,
        /// and the pages already gathered are kept.
        /// </summary>
        private static void GetCollectSendRelationData(ref List<Collect_SendRelationEntity> collect_SendRelationEntities, string current_wxid, int pageNo, int pageSize)
        {
            try
            {
                CommonResponse response = AjaxRequest_Robot.HttpPost(api_url_get_collect_send_relation, "wxid=" + current_wxid + "&pageno=" + pageNo + "&page_size=" + pageSize, true, null, "");
                if (response.code == 1)
                {
                    Collect_SendRelationData relationData = DataConvertHelper.ToJsonObject<Collect_SendRelationData>(response.data.ToString());
                    if (relationData.list.Count > 0)
                    {
                        collect_SendRelationEntities.AddRange(relationData.list);
                    }
                    // A short page marks the last page. A full page means more data may follow.
                    if (relationData.list.Count >= pageSize)
                    {
                        pageNo++;
                        GetCollectSendRelationData(ref collect_SendRelationEntities, current_wxid, pageNo, pageSize);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
        }

        /// <summary>
        /// isRemove chooses action=remove or action=add. It returns true only when the server
        /// answers with code 1, and a server error message is shown to the user.
        /// </summary>
        public static bool EditSendQun(string current_wxid, string sendQunID, string col_type, string collectQunID, bool isRemove, int number)
        {
            bool isSuccess = false;
            try
            {
                CommonResponse response = AjaxRequest_Robot.HttpPost(api_url_edit_send_qun,
                    "wxid=" + current_wxid + "&col_group_id=" + collectQunID + "&col_type=" + col_type + "&group_id=" + sendQunID + "&number=" + number + "&action=" + (isRemove ? "remove" : "add"),
                    true, null, "");
                if (response.code != 1)
                {
                    MessageBoxExtend.ErrorMessage(response.msg);
                }
                else
                {
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
            return isSuccess;
        }

        /// <summary>
        /// Counts the send groups linked to each collect group, together with their member totals,
        /// split into official and own by isguanfang. It uses whatever ManageCenter and CommonCache
        /// hold at call time. A send group linked to two collect groups is counted twice. Relations
        /// whose group is not in robot_QunInfoList add nothing.
        /// </summary>
        public static void SubmitStatisticInfo()
        {
            try
            {
                int ownQunCount = 0;
                int ownMemberCount = 0;
                int officialQunCount = 0;
                int officialMemberCount = 0;
                foreach (CollectQunEntity item in ManageCenter.Instance.collectQunList)
                {
                    IEnumerable<Collect_SendRelationEntity> relations = CommonCache.collect_SendRelationEntities.Where(t => t.col_group_id == item.group_id);
                    foreach (Collect_SendRelationEntity collect_SendRelationEntity in relations)
                    {
                        // Relations link to groups through group_id matching wxid. FirstOrDefault
                        // yields null when there is no match, and the empty check then skips that
                        // relation.
                        Robot_QunInfoEntity qunInfo = ManageCenter.Instance.robot_QunInfoList.Where(t => t.wxid == collect_SendRelationEntity.group_id).FirstOrDefault();
                        if (!DataConvertHelper.IsEmpty(qunInfo))
                        {
                            if (item.isguanfang == 1)
                            {
                                officialQunCount++;
                                officialMemberCount += qunInfo.qunmembercount;
                            }
                            else
                            {
                                ownQunCount++;
                                ownMemberCount += qunInfo.qunmembercount;
                            }
                        }
                    }
                }
                // The submit is skipped when every count is zero, so no all-zero statistic is ever
                // posted.
                if (ownQunCount > 0 || ownMemberCount > 0 || officialQunCount > 0 || officialMemberCount > 0)
                {
                    AjaxRequest_Robot.HttpPost(api_url_submit_qun_statistic, string.Format("own_group_count={0}&own_member_count={1}&official_group_count={2}&official_member_count={3}", ownQunCount, ownMemberCount, officialQunCount, officialMemberCount), true, null, "");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteException("", ex, "");
            }
        }
    }
}
