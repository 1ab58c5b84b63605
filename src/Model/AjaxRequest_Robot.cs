using Hyg.Common.OtherTools;
using SimpleRobot.Model.ApiDataModel;
using System.Collections.Generic;

namespace SimpleRobot.Model
{
    /// <summary>
    /// 机器人接口请求
    /// </summary>
    public class AjaxRequest_Robot
    {
        /// <summary>
        /// Posts through AjaxRequest, with the session's token when isToken is true, and returns the reply envelope.
        /// </summary>
        public static CommonResponse HttpPost(string url, string param, bool isToken, Dictionary<string, string> headers, string contentType)
        {
            if (isToken && CommonCache.userInfo != null)
            {
                headers = headers ?? new Dictionary<string, string>();
                headers["token"] = CommonCache.userInfo.token;
            }
            return DecryptParam.ConvertCommonResponse(AjaxRequest.HttpPost(url, param, headers, contentType, ""));
        }
    }
}
