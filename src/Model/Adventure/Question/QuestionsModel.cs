using System;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.Model.Adventure.Question
{
	/// <summary>
	/// 全服答题
	/// </summary>
	public class QuestionsModel : Singleton<QuestionsModel>, IModel
	{
		public event Action ChangedEvent;

		public QuestionsVO QuestionsVO { get; set; }

		/// <summary>
		/// 答题进行中（已报名且在答题时间内）
		/// </summary>
		public Questioning Questioning { get; private set; }

		/// <summary>
		/// 按 QuestionsVO 建立答题过程，答题时间内取当前题目
		/// </summary>
		public void Init ()
		{
			// Reset first so every call drops the previous session. Pending callbacks holding the
			// old instance then stop.
			Questioning = null;
			if (QuestionsVO == null || !QuestionsVO.signUp)
				return;
			Questioning = new Questioning (QuestionsVO);
			// A question is fetched right away only when the server time is between st (inclusive)
			// and et (exclusive). Otherwise nothing here schedules a fetch.
			if (TimeManager.NowServer >= QuestionsVO.st && TimeManager.NowServer < QuestionsVO.et)
				RequestQuestion ();
		}

		public void RequestMain ()
		{
			HTTP.JsonAct ("?act=Questions.main", null, ret => {
				QuestionsVO = ret.data.GetType<QuestionsVO> ();
				Init ();
				OnChanged ();
			}, true, true);
		}

		public void RequestSignUp (Action callback)
		{
			HTTP.JsonAct ("?act=Questions.signUp", null, ret => {
				QuestionsVO.signUp = true;
				Init ();
				callback ();
				OnChanged ();
			});
		}

		/// <summary>
		/// 当前题目，下一题开始时再取
		/// </summary>
		private void RequestQuestion ()
		{
			// Captures the session so responses and timers from an earlier Init are ignored.
			var questioning = Questioning;
			HTTP.JsonAct ("?act=Questions.getQuestion", null, ret => {
				// A missing seq means there is no current question, and polling stops.
				if (questioning != Questioning || ret.data ["seq"] == null)
					return;
				int seq = (int)ret.data ["seq"];
				Questioning.SetSid (seq, (int)ret.data ["sid"], ret.data ["answers"].GetType<int[]> (), (int)ret.data ["score"]);
				OnChanged ();
				if (seq < QuestionsVO.total) {
					// Waits until the next question starts. For example, start 1000 and now 985
					// give 15 seconds. The 1 second floor stops a past start from retrying at
					// once.
					float wait = Questioning.Questions [seq + 1].start - TimeManager.NowServer;
					M6Main.Instance.DelayExecute (Mathf.Max (wait, 1f), () => {
						if (questioning == Questioning)
							RequestQuestion ();
					});
				}
			}, true, true);
		}

		public void RequestAnswer (int seq, int index)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("seq", seq);
			form.AddField ("index", index);
			HTTP.JsonAct ("?act=Questions.answer", form, ret => {
				int addScore = (int)ret.data ["addScore"];
				Questioning.SetAnswer (seq, index, addScore);
				// The total score comes from the server rather than being summed here.
				QuestionsVO.score = (int)ret.data ["score"];
				if (ret.data ["rankList"] != null)
					QuestionsVO.rankList = ret.data ["rankList"].GetType<QuestionRankVO[]> ();
				OnChanged ();
			});
		}

		private void OnChanged ()
		{
			if (ChangedEvent != null)
				ChangedEvent ();
		}
	}
}
