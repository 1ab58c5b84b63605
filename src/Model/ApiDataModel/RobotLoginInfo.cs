/*
 * Holds one robot login record as plain settable properties with no logic.
 */
namespace SimpleRobot.Model.ApiDataModel
{
	public class RobotLoginInfo
	{
		public int id { get; set; }

		public int app_id { get; set; }

		public string nickname { get; set; }

		public string username { get; set; }

		/// <summary>
		/// The time fields are kept as raw long values; nothing here converts or checks them.
		/// </summary>
		public long endtime { get; set; }

		public long createtime { get; set; }

		public string token { get; set; }

		public int user_id { get; set; }

		public long expiretime { get; set; }

		public long expires_in { get; set; }

		public string xid { get; set; }

		public string sign { get; set; }

		public string timestamp { get; set; }
	}
}
