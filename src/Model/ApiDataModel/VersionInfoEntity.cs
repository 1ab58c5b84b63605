/*
 * Holds version information as plain string properties with no parsing or validation.
 */
namespace SimpleRobot.Model.ApiDataModel
{
	public class VersionInfoEntity
	{
		public string version
		{
			get;
			set;
		}

		public string downloadurl
		{
			get;
			set;
		}

		public string content
		{
			get;
			set;
		}

		public string files
		{
			get;
			set;
		}
	}
}
