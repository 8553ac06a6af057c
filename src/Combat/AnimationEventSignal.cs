/*
 * Turns frame events listed in EventInfo into Unity animation events on the unit's clips and
 * forwards them to callbacks registered by name. For each listed frame, Start adds an
 * AnimationEvent that calls OnSignal with the event name, and OnSignal then runs every callback
 * stored under that name. EventInfo must be set before Start runs, or no events are added.
 */
using System;
using Galletor.Hunter.Combat.Data.AnimationEvents;
using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Combat
{
	/// <summary>
	/// 动画事件信号。
	/// 当角色的动画中定义了预定的事件时，将触发信号。
	/// </summary>
	/// <remarks>
	/// 动画中的事件需要是预定义的特殊事件。它由物体的控制器脚本触发得到。
	/// 比如：角色动作中创建编出锋利效果粒子。
	/// </remarks>
	public class AnimationEventSignal : MonoBehaviour
	{
		/// <summary>
		/// 角色的动画数据。
		/// </summary>
		public AnimationEventInfo EventInfo
		{
			get;
			set;
		}

		/// <summary>
		/// 添加动画事件监听。
		/// </summary>
		public void AddListener(string eventName, Action callback)
		{
			if (eventName == null)
			{
				throw new ArgumentNullException("eventName");
			}
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}

			// Callbacks keep their registration order. The same callback may be added twice, and
			// it then runs twice.
			var callbacks = getCallbackList(eventName);
			callbacks.Add(callback);
		}

		/// <summary>
		/// 删除动画事件监听。
		/// </summary>
		public void RemoveListener(string eventName, Action callback)
		{
			if (eventName == null)
			{
				throw new ArgumentNullException("eventName");
			}
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}
			
			var callbacks = getCallbackList(eventName);
			callbacks.Remove(callback);
		}

		/// <summary>
		/// 以下为私有成员。
		/// </summary>
		private Animation mAnimation;
		private readonly Dictionary<string, List<Action>> mListeners = new Dictionary<string, List<Action>>();
		/// <summary>
		/// Shared by all instances, so a clip used by several units receives its events only once
		/// and does not fire them repeatedly.
		/// </summary>
		private static readonly HashSet<AnimationClip> sSignalClips = new HashSet<AnimationClip>();


		protected void Awake()
		{
			mAnimation = animation;
		}

		/// <summary>
		/// 触发特殊动画事件时被调用。
		/// </summary>
		protected void OnSignal(string eventName)
		{
			triggerEvent(eventName);
		}

		protected void Start()
		{
			if (EventInfo == null)
			{
				return;
			}

			foreach (var clipEventInfo in EventInfo.ClipEvents)
			{
				var clip = mAnimation.GetClip(clipEventInfo.Name);
				if (clip == null)
				{
					Debug.LogWarning("Can't find clip for event signal -> " + clipEventInfo.Name);
					continue;
				}
				if (!sSignalClips.Add(clip))
				{
					continue;
				}

				foreach (var frameEventInfo in clipEventInfo.Frames)
				{
					foreach (var eventInfo in frameEventInfo.Events)
					{
						var animationEvent = new AnimationEvent
						{
							functionName = "OnSignal",
							messageOptions = SendMessageOptions.DontRequireReceiver,
							time = frameEventInfo.Frame / clip.frameRate,
							stringParameter = eventInfo
						};
						clip.AddEvent(animationEvent);

					}
				}
			}
		}

		private List<Action> getCallbackList(string eventName)
		{
			List<Action> callbackList;
			if (!mListeners.TryGetValue(eventName, out callbackList))
			{
				callbackList = new List<Action>();
				mListeners.Add(eventName, callbackList);
			}
			return callbackList;
		}

		private void triggerEvent(string eventName)
		{
			List<Action> callbackList;
			if (!mListeners.TryGetValue(eventName, out callbackList))
			{
				return;
			}
			// Iterates over a copy, so a callback may add or remove listeners during dispatch
			// without breaking the loop.
			foreach (var callback in callbackList.ToArray())
			{
				callback();
			}
		}
	}
}
