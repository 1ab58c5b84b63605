namespace SimpleRobot.Model.ApiDataModel
{
	/// <summary>
	/// One broadcast message; nothing has a default, so unset strings stay null and PwdConvert
	/// stays zero.
	/// </summary>
	public class Robot_MessageContent_QunFa_Entity
	{
		/// <summary>
		/// 当前消息类型
		/// </summary>
		public QunFaMessageType M_Type
		{
			get;
			set;
		}

		/// <summary>
		/// 图片URL
		/// </summary>
		public string ImageUrl
		{
			get;
			set;
		}

		/// <summary>
		/// 视频URL
		/// </summary>
		public string VideoUrl
		{
			get;
			set;
		}

		/// <summary>
		/// 拼接好的文字消息
		/// </summary>
		public string TextContent
		{
			get;
			set;
		}

		/// <summary>
		/// 商品ID
		/// </summary>
		public string ItemID
		{
			get;
			set;
		}

		/// <summary>
		/// 优惠券信息
		/// </summary>
		public string CouponInfo
		{
			get;
			set;
		}

		public int PwdConvert
		{
			get;
			set;
		}

		public string OldPwd
		{
			get;
			set;
		}
	}
}
