using System.Collections.Generic;

namespace SimpleRobot.Model.ApiDataModel
{
	/// <summary>
	/// Socket request and response payload; with no constructor, KeyValue_Param and user stay null
	/// until assigned.
	/// </summary>
	public class SocketCommonEntity
	{
		/// <summary>
		/// 最终执行的成功结果
		/// </summary>
		public object result { get; set; }

		/// <summary>
		/// 发起请求的参数
		/// </summary>
		public Dictionary<string, string> KeyValue_Param { get; set; }

		/// <summary>
		/// 用户信息
		/// </summary>
		public Socket_UserInfo user { get; set; }

		/// <summary>
		/// 请求的类型
		/// </summary>
		public int type { get; set; }

		public SocketDataType p_code { get; set; }
	}
}
