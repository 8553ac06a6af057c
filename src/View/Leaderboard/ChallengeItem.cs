/*
 * Fills one leaderboard row prefab from a LeaderChallengeEnemyVO and sends its clicks onward.
 * SetData stores the board type and the row data, then redraws through UpdateView. It also wires a
 * click on the row itself to a member button list for viewing the player's details or adding them
 * as a friend. The row's own challenge button sends "LeaderChallenge" up the hierarchy with the
 * rank, and LeaderboardView has a method of that name to receive it. OnEnable and UpdateView both
 * show that button only on the Challenge board.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Leaderboard; 
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Leaderboard
{
    public class ChallengeItem : MonoBehaviour
    {
        #region 属性
        public Text Txt_Name;
        public Text Txt_Level;
        public Text Txt_Rank;
        public Text Txt_OutBreak;
        public Button Btn_Challenge;
        public ImgStrView Isv_Power;
        public Transform[] GO_Badge;
        public Image PhotoImg;
        public GameObject VipGO;
        /// <summary>
        /// Board type from the last SetData call; it decides whether Btn_Challenge is visible.
        /// </summary>
        LeaderboardType _type;
        /// <summary>
        /// Row data from the last SetData call; every listener reads it at click time, so clicks
        /// always act on the latest data.
        /// </summary>
        LeaderChallengeEnemyVO _data;
        #endregion
        #region MonoBehaviour method
        /// <summary>
        /// Swaps the sprites of two fixed child images for the ones found through
        /// ResourceManager.GetPath, once per instance.
        /// </summary>
        void Awake()
        {
            var path = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli-xiao");
            transform.Find("Power/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tiaozhan-red");
            transform.Find("Btn_Challenge/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        #endregion

        #region method
        /// <summary>
        /// Listeners are removed before one is added, so a pooled row that gets SetData many times
        /// still opens only one dialog per click.
        /// </summary>
        public void SetData(LeaderboardType type, LeaderChallengeEnemyVO data)
        {
            _type = type;
            _data = data;
            UpdateView();
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(clickChallenge);
        }

        /// <summary>
        /// Reads every displayed value from _data, so SetData must have run first.
        /// </summary>
        public void UpdateView()
        {
            Isv_Power.SetValue(_data.totalForce, false, ImgStrView.PivotType.Left);
            Txt_Name.text = _data.name;
            string rankColor = "#ffffff";
            // Ranks 1 to 3 get their own colour and pass GO_Badge[rank] to
            // DisplayUtils.ActiveAllChild on GO_Badge[0]; any other rank passes null and keeps the
            // white default colour.
            switch (_data.rank)
            {
                case 1:
                    rankColor = "#b81313";
                    DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[1]);
                    break;
                case 2:
                    rankColor = "#ff7800";
                    DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[2]);
                    break;
                case 3:
                    rankColor = "#57f10b";
                    DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[3]);
                    break;
                default:
                    DisplayUtils.ActiveAllChild(GO_Badge[0], false, null);
                    break;
            }
            Txt_Level.text = string.Format("LV.{0}", _data.level);
            // The rank text is hidden for ranks below 4, which includes 0 and negative values. It
            // is still filled below, so it is ready if the row is reused for a lower rank.
            if (_data.rank < 4)
            {
                Txt_Rank.gameObject.SetActive(false);
            }
            else
            {
                Txt_Rank.gameObject.SetActive(true);
            }
            Txt_Rank.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ChallengeItem", "Txt_Rank",rankColor, _data.rank);
            string photoRoute;
            // Any sex value that matches none of the three config values falls back to the male
            // icon.
            switch (_data.sex)
            {
                case (int)SocietyConfig.Sex.MAN:
                    photoRoute = "icon/man_74";
                    break;
                case (int)SocietyConfig.Sex.WOMAN:
                    photoRoute = "icon/woman_74";
                    break;
                case (int)SocietyConfig.Sex.BARBARIAN:
                    photoRoute = "icon/barbarian_74";
                    break;
                default:
                    photoRoute = "icon/man_74";
                    break;
            }
            PhotoImg.overrideSprite = Resources.Load<Sprite>(photoRoute);
            // The shown value is 100 + 10 × outbreak; for example, outbreak 3 gives 130, the same
            // formula as the tips in LeaderboardView.
            Txt_OutBreak.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ChallengeItem", "Txt_OutBreak",100+10*_data.outbreak);
            Btn_Challenge.gameObject.SetActive(_type == LeaderboardType.Challenge);
            // A VIP level above 0 shows the "VIP2" child, and 0 or less shows "VIP". Either way
            // the digit sprite below is loaded as "icon/VipNum/" + viplv; for example, level 5
            // loads "icon/VipNum/5".
            if (_data.viplv > 0)
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(false);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(true);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(false);
            }
            VipGO.transform.FindChild("Num/0").GetComponent<Image>().overrideSprite=Resources.Load<Sprite>("icon/VipNum/"+_data.viplv);
        }

        /// <summary>
        /// Opens the dialog at the mouse position. btnArray sets, by position, which buttons the
        /// list shows; only the first and fifth are true.
        /// </summary>
        void clickChallenge()
        {
            Vector3 mousePos = Input.mousePosition;
            bool[] btnArray = new bool[] { true, false, false, false, true };
            DialogSystem.Instance.ShowSocietyMemberBtnList(mousePos, null, (name) =>
            {
                switch (name)
                {
                    case Dialog.MemberBtnListDialog.ButtonName.ViewInfo:
                        // Returning from the user details calls LeaderboardController's Show
                        // again.
                        Galletor.Hunter.Controller.Attribute.AttributeController.Instance.ShowUser(_data.uid, ()=>LeaderboardController.Instance.Show());
                        break;
                    case Dialog.MemberBtnListDialog.ButtonName.AddFriend:
                        // uid is held as a string, but the friend request takes an int, so it is
                        // parsed here.
                        Singleton<Galletor.Hunter.Model.Friends.FriendModel>.Instance.AddFriend(int.Parse(_data.uid));
                        break;
                }
            }, btnArray);
        }
        #endregion
        void Start()
        {
            // Registered once, in Start. The rank is sent as a string, and DontRequireReceiver
            // means nothing fails if no ancestor has a LeaderChallenge method.
            Btn_Challenge.onClick.AddListener(() =>
            {
                SendMessageUpwards("LeaderChallenge", _data.rank.ToString(), SendMessageOptions.DontRequireReceiver);
            });
        }

        /// <summary>
        /// Pooled rows are switched on and off by LeaderboardView, so button visibility is applied
        /// again each time the row becomes active.
        /// </summary>
        void OnEnable()
        {
            Btn_Challenge.gameObject.SetActive(_type == LeaderboardType.Challenge);
        }
    }
}
