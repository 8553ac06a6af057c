namespace Galletor.Hunter.Combat.Data.AnimationEvents
{
	/// <summary>
	/// 动作剪辑中的帧的事件信息。
	/// </summary>
	public class FrameEventInfo
	{
		/// <summary>
		/// 帧的事件信息。
		/// </summary>
		[Newtonsoft.Json.JsonProperty("events")]
		public string[] Events { get; set; }

		/// <summary>
		/// 角色的动作剪辑中的帧的位置（时间）。
		/// </summary>
		[Newtonsoft.Json.JsonProperty("frame")]
		public int Frame { get; set; }
	}
}
