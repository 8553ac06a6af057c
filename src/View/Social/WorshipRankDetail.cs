/*
 * Renders one row of the worship leaderboard and handles the row's two actions. WorshipView
 * creates the row and calls Init. Init fills rank, VIP, name and worship count through
 * SetCommonInfo, then adds a category-specific line chosen by worshipType. Worshipping posts the
 * player's uid, greys the button and reports the uid back to the parent view, whose list sets both
 * the daily limit and which rows start greyed. Clicking the row itself opens a member action menu
 * for viewing or befriending that player.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Social
{
    public class WorshipRankDetail : MonoBehaviour
    {
        public GameObject RankImageGo;
        public Text RankText;
        public GameObject VipGo;
        public Image VipLv;
        public Text UserInfoText;
        public Text WorshipText;
        public Text UserRankInfoText;
        public GameObject UserBattleNumGO;
        public ImgStrView UserBattleNumISV;
        public Button WorshipButton;
        public Text AddExpText;
        private WorshipVO worshipInfo;
        private WorshipType worshipType;
        private WorshipView _view;
        private int userRank;
        /// <summary>
        /// Chinese numerals for 0 to 10, indexed by artifact or godhood level; a level outside 0–10
        /// throws IndexOutOfRangeException.
        /// </summary>
        private string[] numText = new string[]{ "零", "一", "二", "三", "四", "五", "六", "七", "八","九","十"};

        private void Awake()
        {
            transform.Find("WorshipBtn/Image").GetComponent<Image>().sprite=Resources.Load<Sprite>(ResourceManager.GetPath(false, true, "Activity/zi_mobai"));
            transform.Find("Power/Image").GetComponent<Image>().sprite=Resources.Load<Sprite>(ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli"));
        }

        public void Init(WorshipType type, WorshipVO info, bool hasWorship, int rank, WorshipView parent)
        {
            worshipType = type;
            worshipInfo = info;
            userRank = rank;
            _view = parent;
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
            SetCommonInfo(hasWorship);
            SetSpecialInfo();
            // The row's own Button opens the member menu; the worship button is wired separately
            // in SetCommonInfo.
            GetComponent<Button>().onClick.AddListener(ShowUserInfo);
        }

        private void SetCommonInfo(bool hasWorship)
        {
            // Ranks 1 to 3 switch on the child of RankImageGo named after the rank, for example
            // "2", while lower ranks show the number as text.
            if (userRank < 4)
            {
                RankImageGo.gameObject.SetActive(true);
                RankImageGo.transform.FindChild(userRank.ToString()).gameObject.SetActive(true);
                RankText.gameObject.SetActive(false);
            }
            else
            {
                RankImageGo.gameObject.SetActive(false);
                RankText.gameObject.SetActive(true);
                RankText.text = userRank.ToString();
            }
            // VIP level 0 keeps the default VIP child and any higher level swaps to VIP2; the
            // level icon is loaded by number either way.
            if (worshipInfo.viplv > 0)
            {
                VipGo.transform.FindChild("VIP").gameObject.SetActive(false);
                VipGo.transform.FindChild("VIP2").gameObject.SetActive(true);
            }
            VipLv.overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + worshipInfo.viplv);
            UserInfoText.text = string.Format("<color=#57F10B>LV{0}</color> {1}", worshipInfo.lv, worshipInfo.name);
            WorshipText.text = string.Format("<color=#F8C888>被膜拜:</color><color=#57F10B>{0}次</color>", worshipInfo.worship);
            // An already-worshipped row is disabled and both button images get the grey material.
            // Otherwise listeners are cleared first, so repeated calls leave exactly one
            // WorshipBtnClick handler.
            if (hasWorship)
            {
                WorshipButton.interactable = false;
                WorshipButton.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                WorshipButton.transform.FindChild("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                WorshipButton.interactable = true;
                WorshipButton.GetComponent<Image>().material = null;
                WorshipButton.transform.FindChild("Image").GetComponent<Image>().material = null;
                WorshipButton.onClick.RemoveAllListeners();
                WorshipButton.onClick.AddListener(WorshipBtnClick);
            }
        }

        private void SetSpecialInfo()
        {
            // Only the six listed categories set the second line; any other value leaves it as the
            // prefab has it.
            switch (worshipType)
            {
                case WorshipType.lv:
                    SetLv();
                    break;
                case WorshipType.fight:
                    SetBattleNum();
                    break;
                case WorshipType.likewise:
                    SetLikewise();
                    break;
                case WorshipType.eternal:
                    SetEternal();
                    break;
                case WorshipType.mount:
                    SetMount();
                    break;
                case WorshipType.godhood:
                    SetGodHood();
                    break;
            }
        }

        private void WorshipBtnClick()
        {
            // Once the parent's list of worshipped uids holds 10 entries, a click only shows the
            // limit dialog and no request is sent.
            if (_view.GetWorshipTime() > 9)
            {
                DialogSystem.Instance.ShowConfirmDialog("今日膜拜次数已用完");
                return;
            }
            WWWForm formData = new WWWForm();
            formData.AddField("puid", worshipInfo.uid.ToString());
            // Inside the response, the local count goes up by one for display and the row is
            // greyed like a pre-worshipped one. The uid is then added to the parent's list, which
            // also refreshes its counter, and the exp label animates.
            HTTP.JsonAct("?act=Ranking.worShipOpt", formData, ret =>
            {
                worshipInfo.worship++;
                SetCommonInfo(true);
                _view.SetWorshipTime(worshipInfo.uid);
                ShowAddExp();
            });
        }

        private void ShowUserInfo()
        {
            Vector3 position = Input.mousePosition;
            // Five visibility flags for the member menu, with only the first and last switched on.
            bool[] showButton = { true, false, false, false, true };
            DialogSystem.Instance.ShowSocietyMemberBtnList(position, null, name =>
            {
                switch (name)
                {
                    case MemberBtnListDialog.ButtonName.ViewInfo:
                        // The return callback reopens the leaderboard on this row's category.
                        AttributeController.Instance.ShowUser(worshipInfo.uid.ToString(), () => { _view.ShowFirstPage(worshipType); });
                        break;
                    case MemberBtnListDialog.ButtonName.AddFriend:
                        // The uid goes through its text into int.Parse, which throws
                        // OverflowException for a value outside the int range.
                        Singleton<Model.Friends.FriendModel>.Instance.AddFriend(int.Parse(worshipInfo.uid.ToString()));
                        break;
                }
            }, showButton);
        }
        private void ShowAddExp()
        {
            // The label rises 20 units over 0.5 s from its current local y and is hidden when the
            // tween completes.
            float y = AddExpText.transform.localPosition.y;
            AddExpText.gameObject.SetActive(true);
            AddExpText.transform.DOLocalMoveY(y + 20, 0.5f, false).OnComplete(() => { AddExpText.gameObject.SetActive(false); });
        }

        private void SetLv()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);                                                    
            // An empty guild name shows the placeholder text in grey, while a real name is shown
            // in purple.
            string sociatyName = string.IsNullOrEmpty(worshipInfo.sociatyName) ? "暂无工会" : worshipInfo.sociatyName;
            UserRankInfoText.text = string.Format("<color=#57F10B>公会</color> <color={0}>{1}</color>",string.IsNullOrEmpty(worshipInfo.sociatyName) ? "#B8B8B8" : "#E30BFD",sociatyName);
        }

        private void SetBattleNum()
        {
            UserRankInfoText.gameObject.SetActive(false);
            UserBattleNumGO.gameObject.SetActive(true);
            // Fighting power is drawn with left-pivoted image digits instead of through
            // UserRankInfoText.
            UserBattleNumISV.SetValue(worshipInfo.score, false, ImgStrView.PivotType.Left);
        }

        private void SetLikewise()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // worshipInfo.likewise holds an artifact id. The looked-up level picks the Chinese
            // numeral, and the artifact name follows it.
            ArtifactVO art = Singleton<StaticHttpData>.Instance.GetArtifact(worshipInfo.likewise);
            UserRankInfoText.text = string.Format("<color=#57F10B>神器</color> <color=#FF7800>【{0}阶】{1}</color>", numText[art.level], art.name);
        }
        private void SetEternal()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // Same layout as SetLikewise, with the id taken from worshipInfo.eternal.
            ArtifactVO art = Singleton<StaticHttpData>.Instance.GetArtifact(worshipInfo.eternal);
            UserRankInfoText.text = string.Format("<color=#57F10B>神兽</color> <color=#FF7800>【{0}阶】{1}</color>", numText[art.level], art.name);
        }
        private void SetMount()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // Same lookup again, with the id taken from worshipInfo.mount.
            ArtifactVO art = Singleton<StaticHttpData>.Instance.GetArtifact(worshipInfo.mount);
            Debug.Log(worshipInfo.mount);
            UserRankInfoText.text = string.Format("<color=#57F10B>神魂</color> <color=#FF7800>【{0}阶】{1}</color>", numText[art.level], art.name);
        }
        private void SetGodHood()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // The godhood level goes through numText like the artifact levels, while stars are
            // printed as a plain number.
            UserRankInfoText.text = string.Format("<color=#57F10B>神格</color> <color=#FF7800>{0}阶{1}星</color>", numText[worshipInfo.godlv],worshipInfo.star);
        }
    }
}
