using System;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Model.Adventure
{
	/// <summary>
	/// 无止尽（神域战场）
	/// </summary>
	public class EndlessModel : Singleton<EndlessModel>, IModel
	{
		/// <summary>
		/// 是否连续挑战
		/// </summary>
		public bool continueEndlessFight = false;

		/// <summary>
		/// Null until RequestMain or RequestReset succeeds; CurConfig returns null until then.
		/// </summary>
		public EndlessVO _endlessVO;

		/// <summary>
		/// 当前关卡的配置
		/// </summary>
		public EndlessConfig CurConfig {
			get { return _endlessVO == null ? null : _endlessVO.Config; }
		}

		/// <summary>
		/// 关卡数据（战斗后在后台刷新）
		/// </summary>
		public void RequestMain (Action callback, bool isInBackground = false)
		{
			// isInBackground is passed on to HTTP.JsonAct after true. callback may be null.
			HTTP.JsonAct ("?act=Unlimited.main", null, response => {
				// Replaces the whole state on every response.
				_endlessVO = response.data.GetType<EndlessVO> ();
				if (callback != null)
					callback ();
			}, true, isInBackground);
		}

		public void RequestFight (Action<CombatLog> callback)
		{
			HTTP.JsonAct ("?act=Unlimited.fight", null, response => {
				// Unlike the other requests here, callback is required.
				callback (response.data.GetType<CombatLog> ());
			});
		}

		public void RequestReset (Action callback)
		{
			HTTP.JsonAct ("?act=Unlimited.reset", null, response => {
				_endlessVO = response.data.GetType<EndlessVO> ();
				if (callback != null)
					callback ();
			});
		}

		/// <summary>
		/// 扫荡
		/// </summary>
		public void GetMopUp (Action callback)
		{
			// Does not refresh _endlessVO. Call RequestMain to get updated counts.
			HTTP.JsonAct ("?act=Unlimited.mopup", null, response => {
				if (callback != null)
					callback ();
			});
		}
	}
}
