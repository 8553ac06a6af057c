namespace Galletor.Hunter.Combat.Data.AnimationEvents
{
	/// <summary>
	/// 角色动画的事件信息。
	/// </summary>
	public class AnimationEventInfo
	{
		#region 模型信息

		/// <summary>
		/// 模型的ID。现在会变成角色的ID。
		/// </summary>
		[Newtonsoft.Json.JsonProperty("model")]
		public string ModelId { get; set; }

		/// <summary>
		/// 模型的缩放。
		/// </summary>
		[Newtonsoft.Json.JsonProperty("scale")]
		public float Scale { get; set; }

		#endregion

		#region 动作剪辑信息

		/// <summary>
		/// 动作剪辑的事件信息。
		/// </summary>
		[Newtonsoft.Json.JsonProperty("clips")]
		public ClipEventInfo[] ClipEvents { get; set; }

		#endregion
	}
}
