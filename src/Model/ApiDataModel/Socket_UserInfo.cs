namespace SimpleRobot.Model.ApiDataModel
{
	/// <summary>
	/// Identifies the robot's own account and the room a request targets.
	/// </summary>
	public class Socket_UserInfo
	{
		/// <summary>
		/// 自己的微信
		/// </summary>
		public string wxid
		{
			get;
			set;
		}

		/// <summary>
		/// 房间微信
		/// </summary>
		public string room_wxid
		{
			get;
			set;
		}
	}
}
