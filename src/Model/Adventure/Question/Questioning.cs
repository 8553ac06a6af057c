/*
 * Lays out a timed quiz session from a server QuestionsVO and records what the server reports per
 * question. The constructor builds a 1-based QuestionRecord table of start, answer-end and
 * display-end times in seconds. SetSid makes a question current, then SetAnswer or SetRecord fill
 * in its result.
 */
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.Model.Adventure.Question
{
	public class Questioning
	{
		QuestionsVO _questionsVO;

		public Questioning (QuestionsVO vo)
		{
			_questionsVO = vo;
			StartTime = vo.st;

			// Sized total + 1 so a record's index equals its seq; slot 0 stays null and valid seqs
			// are 1..total.
			Questions = new QuestionRecord[vo.total + 1];
			for (int i = 1; i <= vo.total; i++) {
				var record = new QuestionRecord ();
				Questions [i] = record;
				record.seq = i;
				// Each question takes its answer window plus its display window, e.g. st=1000,
				// per_questeon_sec=10, showSec=5 gives question 1 start 1000, end 1010, showEnd
				// 1015, and question 2 start 1015.
				record.start = StartTime + (i - 1) * (vo.per_questeon_sec + vo.showSec);
				record.end = record.start + vo.per_questeon_sec;
				record.showEnd = record.end + vo.showSec;
			}
		}

		public int StartTime { get; private set; }

		public int Score;

		public int CurSeq { get; private set; }

		public QuestionRecord[] Questions;

		public QuestionRecord CurQuestion {
			get {
				// Zero means SetSid has not yet been called, so no question is current.
				if (CurSeq == 0) {
					return null;
				}
				long curTime = TimeManager.NowServerMs;
				int curSeq = CurSeq;
				QuestionRecord curRecord = Questions [curSeq];

				//curTime < this.starttime
				while (curSeq > 1 && curTime < curRecord.start * 1000L) {
					curSeq--;
					curRecord = Questions [curSeq];
				}
				return curRecord;
			}
		}

		/// <summary>
		/// Called when the server issues question seq; it also moves CurSeq, which CurQuestion
		/// starts from, and overwrites the total Score.
		/// </summary>
		public void SetSid (int seq, int sid, int[] answers, int score)
		{
			Questions [seq].sid = sid;
			Questions [seq].answers = answers;
			Score = score;
			CurSeq = seq;
		}

		public void SetAnswer (int seq, int index, int addScore)
		{
			Questions [seq].index = index;
			Questions [seq].score = addScore;
		}

		public void SetRecord (int seq, int score)
		{
			Questions [seq].score = score;
		}
	}

	public class QuestionRecord
	{
		public int seq;
		public int sid;
		public int start;
		public int end;
		public int showEnd;
		public int index;
		public int score;
		public int[] answers;

		public QuestionRecord ()
		{
		}

		public QuestionRecord (int seq, int sid, int start, int end, int score)
		{
			this.seq = seq;
			this.sid = sid;
			this.start = start;
			this.end = end;	
			this.score = score;
		}
	}

	public class QuestionsVO
	{
		public int st;
		public int et;
		public int total;
		public int showSec;
		public int per_questeon_sec;
		public bool signUp;
		public QuestionReward[] rewards;
		public QuestionRankVO[] rankList;

		//我的当前排名
		public int rank;
		//我的当前得分
		public int score;

	}

	public class QuestionRankVO
	{
		public long uid;
		public string name;
		public int rank;
		public int score;
	}

	public class QuestionReward
	{
		public int start;
		public int end;
		public int itemId;

	}
}
