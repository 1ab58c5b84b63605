/*
 * Pairs an event code with a string map of its parameters.
 */
using System.Collections.Generic;

namespace SimpleRobot.Model.ApiDataModel
{
	public class Robot_EventResponseEntity
	{
		/// <summary>
		/// 事件详细参数 / 事件内容
		/// </summary>
		public Dictionary<string, string> result { get; set; }

		/// <summary>
		/// 通知事件ID
		/// </summary>
		public int event_code { get; set; }

		public Robot_EventResponseEntity()
		{
			// Starts empty rather than null, so entries can be added directly.
			this.result = new Dictionary<string, string>();
		}
	}
}
