namespace Galletor.Hunter.Combat.Data.AnimationEvents
{
	/// <summary>
	/// 动作剪辑的事件信息。
	/// </summary>
	public class ClipEventInfo
	{
		#region 动作剪辑信息

		/// <summary>
		/// 角色的动作剪辑的名字。
		/// </summary>
		[Newtonsoft.Json.JsonProperty("name")]
		public string Name { get; set; }

		#endregion

		#region 帧的事件信息

		/// <summary>
		/// 动作剪辑中的帧的事件信息。
		/// </summary>
		[Newtonsoft.Json.JsonProperty("frames")]
		public FrameEventInfo[] Frames { get; set; }

		#endregion
	}
}
