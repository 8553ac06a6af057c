/*
 * Tags a concrete ActionPlayer class with the handler id that ActionPlayerFactory matches against
 * each action config's HandlerId.
 */
using System;

namespace Galletor.Hunter.Combat
{
	/// <summary>
	/// 动作播放器的处理者标识，对应配置中的 handler。
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ActionHandlerAttribute : Attribute
	{
		public ActionHandlerAttribute(string handlerId)
		{
			HandlerId = handlerId;
		}

		public string HandlerId { get; private set; }
	}
}
