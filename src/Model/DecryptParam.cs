using Newtonsoft.Json;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.Text;

namespace SimpleRobot.Model
{
    /// <summary>
    /// 接口返回数据解析
    /// </summary>
    public class DecryptParam
    {
        /// <summary>
        /// Parses the reply envelope; with encrypt 1 the data comes as Base64 of its JSON text.
        /// </summary>
        public static CommonResponse ConvertCommonResponse(string text)
        {
            CommonResponse response = JsonConvert.DeserializeObject<CommonResponse>(text);
            if (response != null && response.encrypt == 1 && response.data != null)
                response.data = Encoding.UTF8.GetString(Convert.FromBase64String(response.data.ToString()));
            return response;
        }
    }
}
