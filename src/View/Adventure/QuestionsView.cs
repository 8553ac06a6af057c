/*
 * Shows a timed quiz event that switches between a lobby screen (start time, rules, sign-up,
 * rewards) and an answering screen, driven by the shared QuestionsModel. UpdateView picks the
 * screen from server time and quiz progress, and it runs whenever the model raises ChangedEvent.
 * While the answering screen is up, Update ticks the per-question countdown each frame and falls
 * back to the lobby once the event end time passes. The last question and rank array drawn are
 * cached so that repeated per-frame calls redraw only when the model hands over a new object.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using UnityEngine.UI;
using Galletor.Hunter.Model.Adventure.Question;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.View.Adventure
{
	public class QuestionsView : MonoBehaviour
	{
		public Text Txt_Time;
		public Transform[] TF_RankList;

		public Text Txt_Center;
		public Button Btn_SignUp;
		public ButtonExt[] Btn_Answers;

		public Transform Tf_AwardList;
		QuestionsVO _data;
		bool _isShowAnser;
		/// <summary>
		/// Shared instance; Awake subscribes to its ChangedEvent and OnDestroy unsubscribes, so the
		/// model stops calling back into a destroyed view.
		/// </summary>
		QuestionsModel _model = Singleton<QuestionsModel>.Instance;
		QuestionRecord _curQuestion;
		QuestionRankVO[] _rankList;
		// Use this for initialization
		void Awake ()
		{
			string path=Manager.ResourceManager.GetPath(false,true,"Adventure/Questions/zi_baomingcanjia");
			transform.Find("Content/Main/Btn_SignUp/Text").GetComponent<Image>().sprite=Resources.Load<Sprite>(path);
			Btn_SignUp.onClick.AddListener(OnSignUpClick);
			foreach (ButtonExt btn in Btn_Answers) {
				btn.onClickExt+=OnAnswerClick;
			}
			_model.ChangedEvent+=UpdateView;
		}

		void OnDestroy ()
		{
			_model.ChangedEvent-=UpdateView;
		}

		public void UpdateView(){
			_data = _model.QuestionsVO;
			int dt = TimeManager.NowServer;

			// Answer mode needs server time in the half-open window [st, et) and a started quiz
			// (CurSeq not 0); anything else, including before sign-up, shows the lobby.
			if (_data.st <= dt && _data.et > dt &&  _model.Questioning != null && _model.Questioning.CurSeq != 0) {
				ShowAnswer ();
			} else {
				ShowMain ();
			}
		}

		void Update ()
		{
			if (!_isShowAnser)
				return;
			int now = TimeManager.NowServer;
			// Once the event ends, UpdateView re-evaluates and lands in ShowMain, which clears
			// _isShowAnser and stops this per-frame work.
			if(now>=_model.QuestionsVO.et)
			{
				UpdateView();
				return;
			}
			QuestionRecord record=_model.Questioning.CurQuestion;
			if (record == null)
				return;
			int t = record.end - now;
			if (t > 0) {
				Txt_Time.text = string.Format ("倒计时：{0}", t);
			} else {
				ShowRanks();
				Txt_Time.text = record.score > 0 ? "回答正确 +" + record.score : "回答错误";
			}
			ShowQuestions ();
		}

		void ShowAnswer ()
		{
			_isShowAnser = true;
			Tf_AwardList.gameObject.SetActive(false);
			Btn_SignUp.gameObject.SetActive(false);
			foreach (ButtonExt btn in Btn_Answers) {
				btn.gameObject.SetActive(true);
			}
			ShowQuestions ();
			ShowRanks();
		}

		void OnAnswerClick (GameObject go)
		{
			go.GetComponent<Image>().overrideSprite=Resources.Load<Sprite>("Sprites/Common/按钮/按钮-1");
			// The answer number is whatever follows the first 10 characters of the button's name,
			// so button names must keep that fixed-length prefix followed by digits.
			int index = int.Parse (go.name.Substring (10));
			int seq = _model.Questioning.CurQuestion.seq;
			foreach (ButtonExt btn in Btn_Answers) {
				// Disabling every button allows only one answer per question; ShowQuestions
				// re-enables them when a new record arrives.
				btn.enabled=false;
				if(btn.gameObject!=go){
					btn.GetComponent<Image>().material=Resources.Load<Material>("Materials/Grey Material");
				}
			}
			_model.RequestAnswer (seq, index);
		}

		void ShowQuestions ()
		{
			QuestionRecord record = _model.Questioning.CurQuestion;
			// Reference comparison, so Update can call this every frame and it redraws only when
			// the model supplies a different record object.
			if (record == null || _curQuestion == record)
				return;
			QuestionConfig config=StaticHttpData.Instance.GetQuestion (record.sid);
			Txt_Center.text = string.Format ("{0}: {1}", record.seq, config.topic_dsec);
			string[] ans = { config.answer_1, config.answer_2, config.answer_3, config.answer_4 };

			if (Btn_Answers [0].GetComponentInChildren<Text> () == null)
				return;

			// answers holds 1-based option numbers, so a value of 3 in answers[0] puts
			// config.answer_3 on the first button.
			Btn_Answers [0].GetComponentInChildren<Text> ().text = ans [record.answers [0] - 1];
			Btn_Answers [1].GetComponentInChildren<Text> ().text = ans [record.answers [1] - 1];
			Btn_Answers [2].GetComponentInChildren<Text> ().text = ans [record.answers [2] - 1];
			Btn_Answers [3].GetComponentInChildren<Text> ().text = ans [record.answers [3] - 1];

			// index 0 means no answer yet; otherwise index-1 is the button to highlight, so index
			// 2 lights the second button and greys the rest.
			bool canAns = record.index == 0;
			ButtonExt btn;
			for (int i = 0; i < Btn_Answers.Length; i++) {
				btn=Btn_Answers [i];
				btn.enabled=canAns;
				if(!canAns){
					if(i==(record.index-1)){
						btn.GetComponent<Image>().material=null;
						btn.GetComponent<Image>().overrideSprite=Resources.Load<Sprite>("Sprites/Common/按钮/按钮-1");
					}else{
						btn.GetComponent<Image>().material=Resources.Load<Material>("Materials/Grey Material");
						btn.GetComponent<Image>().overrideSprite=null;
					}
				}else{
					btn.GetComponent<Image>().material=null;
					btn.GetComponent<Image>().overrideSprite=null;
				}
			}
			_curQuestion=record;
		}

		void ShowRanks ()
		{
			// Also a reference check: ranks redraw only when the model replaces the rankList
			// array.
			if (_rankList == _data.rankList)
				return;
			// Slot 3 is the player's own row and shows this event's score; slots 0 to 2 hold the
			// top three.
			Transform tf=TF_RankList[3];
			tf.FindChild("Txt_Name").GetComponent<Text>().text=UserModel.Instance.UserName;
			tf.FindChild("Txt_Rank").GetComponent<Text>().text=_data.score.ToString();

			for(int i=0;i<3;i++){
				tf=TF_RankList[i];
				string name;
				string score;
				if(_data.rankList.Length>i){
					name=_data.rankList[i].name;
					score=_data.rankList[i].score.ToString();
				}else{
					// When fewer than three players are ranked, the empty slots get placeholder
					// text and a score of 0.
					name="虚位以待";
					score="0";
				}
				tf.FindChild("Txt_Name").GetComponent<Text>().text=name;
				tf.FindChild("Txt_Rank").GetComponent<Text>().text=score;
					

			}

			_rankList = _data.rankList;
		}

		
		void ShowMain ()
		{
			_isShowAnser = false;
			Tf_AwardList.gameObject.SetActive(true);
			foreach (ButtonExt btn in Btn_Answers) {
				btn.gameObject.SetActive(false);
			}

			System.DateTime dateTime = Framework.Util.TimeUtil.TimestampDateTime (_data.st);
			// Shows the start time as zero-padded hours and minutes, e.g. 9:05 becomes 09:05.
			Txt_Time.text=string.Format("{0}开启答题",string.Format ("{0:D2}:{1:D2}", dateTime.Hour, dateTime.Minute));

			Txt_Center.text="                                                 全服答题规则\n\n1.根据答题时间计算本次答题积分。若答题正确则增加，错误则不增加。\n2.每道题答案只能选择一次\n3.答题一共30道题目，每道题答题时间为30秒。 ";
			Btn_SignUp.gameObject.SetActive (!_data.signUp);
			
			ShowRanks ();
			// Clearing first keeps repeated ShowMain calls from stacking duplicate reward items.
			DisplayUtils.DestoryAllChildren (Tf_AwardList);
			GameObject awardItem;
			AwardItem item;
			foreach (QuestionReward reward in _data.rewards) {
				awardItem=DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem",Tf_AwardList);
				item=awardItem.GetComponent<AwardItem>();
				item.SetData(reward.itemId,1,0);
			}
		}

		void OnSignUpClick ()
		{
			_model.RequestSignUp (delegate {
				Btn_SignUp.gameObject.SetActive(false);
			});
		}
	}
}
