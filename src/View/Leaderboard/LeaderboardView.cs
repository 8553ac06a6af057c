/*
 * Screen for the leaderboard, with four content panels chosen by LeaderboardType. Show picks the
 * panel and stores the type. Later calls to UpdateChallengeView or UpdateTotalView fill pooled
 * ChallengeItem rows that take that type. UpdateChallengeView stores the LeaderChallengeVO that
 * UpdateOutbreak, LeaderChallenge, ShowOutBreakTips and the per-frame cooldown text all read, so
 * it must run before them. LeaderChallenge receives the message sent upwards by a row's challenge
 * button. It then requests a battle, after an optional paid cooldown purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.CombatUI;

namespace Galletor.Hunter.View.Leaderboard
{
	[RequirePrefab("GUI/Leaderboard/LeaderboardView")]
	public class LeaderboardView : SceneBase
	{
        
        #region 属性

		public ImgStrView Isv_Power;
        public Text Txt_Rank;
        public Text Txt_Time;
        public Text Txt_CD;
        public Text Txt_Outbreak;
        public Button Btn_Outbreak;
        public Button Btn_Refresh;
        public SelectBar SBar;
        public Transform Tf_ItemList;
        public GameObject Prefab_ChallengeItem;
        public GameObject[] GO_Children;
        public Button Btn_OutBreakImg;
        public Button ExchangeBtn;
        /// <summary>
        /// Pool of five rows for the challenge list, created on the first UpdateChallengeView.
        /// </summary>
        GameObject[] _ChallengeItems;
        /// <summary>
        /// Last challenge data; it stays null until UpdateChallengeView runs, and Update skips its
        /// work while it is null.
        /// </summary>
        LeaderChallengeVO _vo;
        LeaderboardType _type;

        public Transform Tf_TotalList;
        public Button Btn_Prev;
        public Button Btn_Next;
        /// <summary>
        /// Pool of ten rows for the total list, created on the first UpdateTotalView.
        /// </summary>
        GameObject[] _totalItems;
        public Text PageText;
		#endregion
		#region SceneBase method
		/// <summary>
		/// Sets sprites for fixed child image paths; a renamed child in the prefab would make Find
		/// return null here.
		/// </summary>
		protected override void Awake()
		{
            var path = ResourceManager.GetPath(false, true, "Leaderboard/zi-duihuan-bai");
            CachedTransform.Find("Center/SelectBar/ExchangeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli");
            CachedTransform.Find("Top/Power/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongbang-bai");
            CachedTransform.Find("Center/SelectBar/TotalListBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-tiaozhan-bai");
            CachedTransform.Find("Center/SelectBar/ChallengeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-huanyipi");
            CachedTransform.Find("Center/Content/Challenge/Btns/RefreshBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-paimingjiangli-bai");
            CachedTransform.Find("Center/SelectBar/RewardBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-baofa");
            CachedTransform.Find("Center/Content/Challenge/Btns/OutburstBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}
		#endregion
		#region method
        /// <summary>
        /// Only the panel whose index equals (int)type is active among the first four GO_Children.
        /// A type outside 0 to 3 leaves all four hidden. GO_Children needs at least four entries.
        /// </summary>
        public void Show (LeaderboardType type)
        {
            _type = type;
            int targetIndex = (int)type;
            for (int i = 0; i < 4; i++ )
            {
                GO_Children[i].SetActive(targetIndex==i);
            }
        }
        /// <summary>
        /// The rows read _type, so Show should come before this call to get the right button
        /// visibility.
        /// </summary>
        public void UpdateChallengeView(LeaderChallengeVO vo)
        {
            _vo = vo;
            Isv_Power.SetValue(vo.totalForce.ToString(), Common.ImgStrView.PivotType.Left);
            Txt_Rank.text = string.Format("当前排名：<color=\"#57f10b\">第{0}名</color>      天榜声望：<color=\"#57f10b\">{1}</color>", vo.rank, vo.score);
            Txt_Time.text = string.Format("今日剩余挑战次数: <color=\"#57f10b\">{0}/{1}</color>", vo.remainBattleTimes, vo.maxBattleTimes);
            UpdateOutbreak();
            if (null == _ChallengeItems)
            {
                // The cell height is the parent's height minus 24, split five ways; for example, a
                // 524-unit parent gives 100-unit cells.
                Tf_ItemList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610, (Tf_ItemList.parent.GetComponent<RectTransform>().rect.height - 24) / 5);
                _ChallengeItems = new GameObject[5];
                for (int i = 0; i < 5; i++)
                {
                    GameObject go = GameObject.Instantiate(Prefab_ChallengeItem) as GameObject;
                    _ChallengeItems[i] = go;
                    DisplayUtils.SetParentTo(go.transform, Tf_ItemList);
                }
            }
            // Entries past index 4 in vo.list are not shown, and unused rows are hidden rather
            // than destroyed.
            for (int i = 0; i < 5; i++)
            {
                if(i<vo.list.Length)
                {
                    _ChallengeItems[i].SetActive(true);
                    _ChallengeItems[i].GetComponent<ChallengeItem>().SetData(_type, vo.list[i]);
                }
                else
                {
                    _ChallengeItems[i].SetActive(false);
                }
            }
        }
        public void UpdateOutbreak()
        {
            Txt_Outbreak.text = string.Format("X{0}", _vo.outBreak);
        }
        /// <summary>
        /// Called by name through SendMessageUpwards from ChallengeItem, with the rank as a string.
        /// </summary>
        public void LeaderChallenge(string rank)
        {
            // Returns without doing anything when the combat controller reports that a special
            // combat cannot start.
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                return;
            }
            if (Singleton<LeaderboardModel>.Instance.NeedClearCd)
            {
                // Runs only if the player confirms the cost. Too few diamonds opens a recharge
                // prompt with no action attached. Otherwise the battle is requested inside the
                // cooldown purchase callback, so it waits until that purchase completes.
                Action sureClearCD = () => {
                    if (Singleton<UserModel>.Instance.Diamond < _vo.clearCdCash)
                    {
                        DialogSystem.Instance.ShowAffirmDialog("您的钻石不足，是否需要进行充值？", "确认充值", null, null, false);
                    }
                    else
                    {
                        Singleton<LeaderboardModel>.Instance.RequestArenaBuycd(() =>
                        {
                            Singleton<LeaderboardModel>.Instance.RequestBattle(rank, null);
                        });
                    }

                };
                DialogSystem.Instance.ShowAffirmDialog(string.Format("清除CD将消耗{0}钻石", _vo.clearCdCash.ToString()), "提示", sureClearCD, null, false);
            }
            else
            {
                Singleton<LeaderboardModel>.Instance.RequestBattle(rank, null);
            }
        }
        public void ShowOutBreakTips()
        {
            // The percentage is 100 + 10 × outBreak; for example, 2 outbreaks show 120%.
            string str = string.Format("<color=#E30BFD>潜力爆发</color> <color=#57F10B>{0}%</color>\n", 100 + _vo.outBreak * 10);
            str += "效果说明：每次爆发提升全属性10%\n";
            str += "消耗钻石：<color=#57F10B>10</color>\n";
            str += string.Format("当前爆发次数：<color=#57F10B>{0}次</color>", _vo.outBreak);
            DialogSystem.Instance.ShowTipsDialog(str, 500);
        }
        /// <summary>
        /// Refreshes the cooldown text every frame, only on the Challenge board.
        /// </summary>
        void Update()
        {
            if(_type == LeaderboardType.Challenge)
            {
                if (_vo!=null)
                {
                    string cdStr = "00:00";
                    // Seconds left on the server clock; for example, an end time of 1000 at server
                    // time 940 gives 60.
                    int lastTime = _vo.CdEndTime - TimeManager.NowServer;
                    // A zero end time, a time already passed, or an empty formatted string all
                    // leave "00:00".
                    if(0!=_vo.CdEndTime && lastTime >= 0)
                    {
                        string str = TimeUtil.FormatSeconds(lastTime);
                        if(str.Length>0)
                        {
                            cdStr = string.Format("<color=red>{0}</color>", str);
                        }
                    }
                    Txt_CD.text = string.Format("挑战冷却时间：{0}", cdStr);
                }
            }
        }
        #endregion

        #region UpdateTotalView
        /// <summary>
        /// currentPage counts from zero, so page 0 is shown as "1".
        /// </summary>
        public void UpdateTotalView(List<LeaderChallengeEnemyVO> list, int currentPage)
        {
            PageText.text = (currentPage + 1).ToString();
            if (null == _totalItems)
            {
                // Uses the same cell-height formula as the challenge list, with the parent height
                // minus 24 split five ways, even though this pool holds ten rows.
                Tf_TotalList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610, (Tf_TotalList.parent.GetComponent<RectTransform>().rect.height - 24) / 5);
                _totalItems = new GameObject[10];
                for (int i = 0; i < 10; i++)
                {
                    GameObject go = GameObject.Instantiate(Prefab_ChallengeItem) as GameObject;
                    _totalItems[i] = go;
                    DisplayUtils.SetParentTo(go.transform, Tf_TotalList);
                }
            }
            // Entries past index 9 in the list are not shown.
            for (int i = 0; i < 10; i++)
            {
                if (i < list.Count)
                {
                    _totalItems[i].SetActive(true);
                    _totalItems[i].GetComponent<ChallengeItem>().SetData(_type, list[i]);
                }
                else
                {
                    _totalItems[i].SetActive(false);
                }
            }

        }
        #endregion
    }
}
