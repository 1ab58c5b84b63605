using System.Drawing;

namespace SimpleRobot.Model.ApiDataModel
{
	/// <summary>
	/// Software details; Icon and Image are disposable System.Drawing objects, unlike the logo
	/// string.
	/// </summary>
	public class SoftInfoEntity
	{
		/// <summary>
		/// 软件唯一编码
		/// </summary>
		public string xid { get; set; }

		/// <summary>
		/// 软件logo
		/// </summary>
		public string logo { get; set; }

		/// <summary>
		/// 软件名称
		/// </summary>
		public string name { get; set; }

		/// <summary>
		/// 软件ICO
		/// </summary>
		public Icon SoftLogo { get; set; }

		/// <summary>
		/// 软件Logo图标
		/// </summary>
		public Image SoftImage { get; set; }
	}
}
