/*
 * Displays a society's level progress and lets the player donate gold or society tokens, handle
 * applications, open the level-up and society list dialogs, or leave the society. InitPostView
 * must run first: it stores the SocietyVO and looks up the current level's requirements, which
 * every bar and later callback reads. Donations, application handling, recruiting and quitting are
 * HTTP requests whose success callbacks patch the local Info or PackageModel and redraw the
 * affected widgets. Gold amounts and token types are picked from fixed four-entry tables through
 * dropdown grids whose children are named by index.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.View.Society
{
    public class SocietyInfoView : MonoBehaviour
    {
        public Slider ContributionBar;
        public Slider GoldContributionBar;
        public Text AllContributionText;
        public Text GoldContributionText;
        public Text LvUpDscText;
        public Button Btn_ChooseGoldContri;
        public GameObject Grid_ChooseGoldContri;
        public Button Btn_ChooseItemContri;
        public GameObject Grid_ChooseItemContri;
        public Button Btn_GoldContribute;
        public Button Btn_ItemContribute;
        public Button Btn_ApplySociety;
        public Button Btn_SocietyLvUp;
        public Button Btn_SocietyList;
        public Button Btn_ExitSociety;
        public Text SingleAllContri;
        public Text SingleNowContri;

        /// <summary>
        /// Set by InitPostView; the contribute callbacks and SetApplyOpen change Info in place.
        /// </summary>
        SocietyVO Info;
        /// <summary>
        /// Requirements for the society's current level, looked up by Info.level.
        /// </summary>
        GulidVO lvUpInfo;

        /// <summary>
        /// Selectable gold donations, labelled in units of ten thousand with a w suffix, so 200000
        /// reads 20w and 10000000 reads 1000w.
        /// </summary>
        int[] contriGold = new int[] { 200000, 1000000, 5000000, 10000000 };
        int[] contriItem = new int[] { ItemIdEnum.SocietyToken1, ItemIdEnum.SocietyToken2, ItemIdEnum.SocietyToken3, ItemIdEnum.SocietyToken4 };
        /// <summary>
        /// Indices into contriGold and contriItem; both start at 0 and change only through the
        /// dropdown clicks.
        /// </summary>
        int choose_gold;
        int choose_item;

        public void InitPostView(SocietyVO info)
        {
            Info = info;
            // The bars and description read lvUpInfo, so it must be set before them.
            lvUpInfo = StaticHttpData.Instance.getGulidBySid(Info.level);
            SetContributeBar();
            SetGoldContributeBar();
            LvUpDscText.text = lvUpInfo.desc.Replace("\\n","\n");
            SetContributeNum();
            SetContriGoldMain();
            SetContriItemMain();
            SetButton();
            BindButton();
        }

        void SetContributeBar()
        {
            // The cast comes before the division to get a fraction; 150 of 100 gives 1.5, which is
            // clamped to a full bar.
            float value = (float)Info.contribution / lvUpInfo.contribution;
            if (value > 1)
                value = 1;
            ContributionBar.value = value;
            AllContributionText.text = LanguageSystem.Instance.getReplaceTxt("SocietyInfoView", "AllContributionText", Info.contribution, lvUpInfo.contribution);
        }

        void SetGoldContributeBar()
        {
            // Clamped the same way as the other bar; the label reuses the AllContributionText
            // template with the gold totals.
            float value = (float)(Info.contribution_gold / lvUpInfo.gold);
            if (value > 1)
                value = 1;
            GoldContributionBar.value = value;
            GoldContributionText.text = LanguageSystem.Instance.getReplaceTxt("SocietyInfoView", "AllContributionText", Info.contribution_gold, lvUpInfo.gold);
        }

        void SetContriGoldMain()
        {
            int num = contriGold[choose_gold];
            Btn_ChooseGoldContri.transform.FindChild("Num").GetComponent<Text>().text = string.Format("{0}w", num / 10000);         
        }

        void ClickContriGold()
        {
            // Clicking the main button while the grid is open only closes it.
            if (Grid_ChooseGoldContri.gameObject.activeInHierarchy)
            {
                Grid_ChooseGoldContri.gameObject.SetActive(false);
                return;
            }
            else
            {
                Grid_ChooseGoldContri.gameObject.SetActive(true);
               
            }

            // Children must be named 0, 1, 2 and so on and number no more than contriGold's four
            // entries, because i indexes both the child path and the array.
            for (int i = 0; i < Grid_ChooseGoldContri.transform.childCount; i++)
            {
                Grid_ChooseGoldContri.transform.FindChild(i.ToString()).gameObject.SetActive(true);
                Grid_ChooseGoldContri.transform.FindChild(i + "/Num").GetComponent<Text>().text = string.Format("{0}w", contriGold[i] / 10000);
                EventTriggerListener.Get(Grid_ChooseGoldContri.transform.FindChild(i.ToString()).gameObject).onClick = ChooseContriGoldClick;
            }

            // The current choice is hidden so the list offers only the alternatives.
            Grid_ChooseGoldContri.transform.FindChild(choose_gold.ToString()).gameObject.SetActive(false);
        }

        void ChooseContriGoldClick(GameObject o)
        {
            // The clicked entry's name is its index, so it maps straight back into contriGold.
            choose_gold = int.Parse(o.name);
            Grid_ChooseGoldContri.gameObject.SetActive(false);
            SetContriGoldMain();
        }

        void SetContriItemMain()
        {
            int id = contriItem[choose_item];
            ItemVO config = StaticHttpData.Instance.GetItem(id);
            int num = PackageModel.Instance.GetItemNumById(id);
            // The owned count is rich-text coloured green when at least one token is held, white
            // otherwise.
            string content = config.name + string.Format(" <color={0}>×{1}</color>", num > 0 ? "#57F10B" : "#FFFFFF", num);
            Btn_ChooseItemContri.transform.FindChild("Num").GetComponent<Text>().text = content;
        }

        void ClickContriItem()
        {
            if (Grid_ChooseItemContri.gameObject.activeInHierarchy)
            {
                Grid_ChooseItemContri.gameObject.SetActive(false);
                return;
            }
            else
            {
                Grid_ChooseItemContri.gameObject.SetActive(true);             
            }

            // Same layout rule as the gold grid: children named by index, each label showing the
            // token name and its owned count.
            for (int i = 0; i < Grid_ChooseItemContri.transform.childCount; i++)
            {
                Grid_ChooseItemContri.transform.FindChild(i.ToString()).gameObject.SetActive(true);
                int id = contriItem[i];
                ItemVO config = StaticHttpData.Instance.GetItem(id);
                int num = PackageModel.Instance.GetItemNumById(id);
                string content = config.name + string.Format(" <color={0}>×{1}</color>", num > 0 ? "#57F10B" : "#FFFFFF", num);
                Grid_ChooseItemContri.transform.FindChild(i + "/Num").GetComponent<Text>().text = content;
                EventTriggerListener.Get(Grid_ChooseItemContri.transform.FindChild(i.ToString()).gameObject).onClick = ChooseContriItemClick;
            }

            Grid_ChooseItemContri.transform.FindChild(choose_item.ToString()).gameObject.SetActive(false);
        }

        void ChooseContriItemClick(GameObject o)
        {
            choose_item = int.Parse(o.name);
            Grid_ChooseItemContri.gameObject.SetActive(false);
            SetContriItemMain();
        }

        void ContributeGold()
        {
            // Each 200000 gold is one contribution point: 200000 sends 1, 1000000 sends 5, 5000000
            // sends 25 and 10000000 sends 50.
            int contriNum = contriGold[choose_gold]/200000;
            WWWForm from = new WWWForm();
            from.AddField("contribution", contriNum);
            from.AddField("type", (int)ItemContributeTypeEnum.Gold);
            HTTP.JsonAct("?act=Sociaty.contribute", from,
                (GameResponse ret) => 
            {
                // On success the gold total grows by the chosen amount and the society total by
                // the points, then both bars and the personal numbers redraw.
                Info.contribution_gold += contriGold[choose_gold];
                Info.contribution += contriNum;
                SetContributeBar();
                SetGoldContributeBar();
                SetContributeNum();
            });
        }

        void ContributeItem()
        {
            // An owned count under one stops here with the not_enough notice and sends no request.
            if (PackageModel.Instance.GetItemNumById(contriItem[choose_item]) < 1)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyInfoView", "not_enough"));
                return;
            }
            WWWForm from = new WWWForm();
            from.AddField("contribution", 1);
            from.AddField("type", (int)ItemContributeTypeEnum.Item);
            from.AddField("itemId", contriItem[choose_item]);
            HTTP.JsonAct("?act=Sociaty.contribute", from,
                (GameResponse ret) =>
                {
                    // One token counts as one point; the inventory change comes from the
                    // response's packageChange, so the shown token count drops only after
                    // PackageModel is updated.
                    Info.contribution += 1;
                    PackageChangeVO packageChangeData = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChangeData);
                    SetContributeBar();
                    SetContriItemMain();
                    SetContributeNum();
                });
        }

        void BindButton()
        {
            // Listeners are cleared before each add so repeated InitPostView calls do not stack
            // handlers.
            Btn_ChooseGoldContri.onClick.RemoveAllListeners();
            Btn_ChooseGoldContri.onClick.AddListener(ClickContriGold);
            Btn_ChooseItemContri.onClick.RemoveAllListeners();
            Btn_ChooseItemContri.onClick.AddListener(ClickContriItem);
            Btn_GoldContribute.onClick.RemoveAllListeners();
            Btn_GoldContribute.onClick.AddListener(ContributeGold);
            Btn_ItemContribute.onClick.RemoveAllListeners();
            Btn_ItemContribute.onClick.AddListener(ContributeItem);
            Btn_ApplySociety.onClick.RemoveAllListeners();
            Btn_ApplySociety.onClick.AddListener(ManageBtn);
            Btn_SocietyLvUp.onClick.RemoveAllListeners();
            Btn_SocietyLvUp.onClick.AddListener(() => { DialogSystem.Instance.SocietyLvUpDialog(Info); });
            Btn_SocietyList.onClick.RemoveAllListeners();
            Btn_SocietyList.onClick.AddListener(()=> {DialogSystem.Instance.ShowSocietyListDlg(); });
            Btn_ExitSociety.onClick.RemoveAllListeners();
            Btn_ExitSociety.onClick.AddListener(ExitBtnClick);
        }



        void SetButton()
        {
            // The Uid string is parsed as int and widened to long to compare with the leader, vice
            // leader and deacon ids.
            long pid = int.Parse(UserModel.Instance.Uid);
            // A player who is none of leader, vice leader or deacon gets a non-interactable manage
            // button with both its image and icon greyed.
            if (Info.leader != pid && Info.vice_leader != pid && !Info.deacon.Contains(pid))
            {
                Btn_ApplySociety.interactable = false;
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                Btn_ApplySociety.GetComponent<Image>().material = mat;
                Btn_ApplySociety.transform.FindChild("Image").GetComponent<Image>().material = mat;
            }       
        }

        void SetContributeNum()
        {
            SingleNowContri.text = UserModel.Instance.contribution.ToString();
            SingleAllContri.text = UserModel.Instance.allContribute.ToString();
        }

        void ManageBtn()
        {
            // The apply list is fetched fresh on each click; the dialog gets needApply == 1 as its
            // toggle state plus the recruit, agree and reject handlers below, whose signatures
            // match SocietyDialog.Init's callbacks.
            HTTP.JsonAct("?act=Sociaty.getApplyList", null,
            (GameResponse ret) =>
            {
                UserVO[] userList = ret.data["applyInfos"].GetType<UserVO[]>();
                DialogSystem.Instance.ShowSocietyApplyList(userList, Info.needApply == 1, recruitMember, AgreeMember,RejectMember);
            });
        }
        public void SetApplyOpen(int apply) 
        {
            // Keeps the approval setting in Info so the next ManageBtn opens the dialog with the
            // toggle in that state.
            Info.needApply = apply;
        }
        public void recruitMember()
        {
            string content = LanguageSystem.Instance.getReplaceTxt("SocietyInfoView", "recruit", Info.level, Info.name);
            DialogSystem.Instance.ShowInputDialog(content, "招募成员", 40, (msg) => 
            {
                // Empty input falls back to the default text built from the society's level and
                // name, and the chosen text goes through MsgJsonData.GetJsonString before posting.
                string message = msg == string.Empty ? content : msg;
                message = MsgJsonData.GetJsonString(message);

                WWWForm from = new WWWForm();
                from.AddField("message", message);
                HTTP.JsonAct("?act=Sociaty.recruit", from,
                (GameResponse ret) =>
                {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("SocietyInfoView", "start_recruit"));
                });
            });          
        }

        public void AgreeMember(long uid,string name)
        {
            WWWForm from = new WWWForm();
            // The applicant's uid is sent as applyId; name is used only in the join notice.
            from.AddField("applyId", uid.ToString());
            HTTP.JsonAct("?act=Sociaty.agree", from,
            (GameResponse ret) =>
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("SocietyInfoView", "player_join",name));
            });
        }

        public void RejectMember(long uid)
        {
            WWWForm from = new WWWForm();
            from.AddField("applyId", uid.ToString());
            // A refusal has no client-side follow-up once the server responds.
            HTTP.JsonAct("?act=Sociaty.refuse", from,
            (GameResponse ret) =>
            {});
        }

        void ExitBtnClick()
        {
            string content = LanguageSystem.Instance.getText("SocietyInfoView", "confrim_quit");
            DialogSystem.Instance.ShowAffirmDialog(content, LanguageSystem.Instance.getText("SocietyInfoView", "quit"), ()=> 
            {
                HTTP.JsonAct("?act=Sociaty.quit", null,
                (GameResponse ret) =>
                {
                    // After a successful quit the society controller is initialized again.
                    SocietyController.Instance.Init();
                });
            },null);
        }

        void Awake()
        {
            // Localizes static labels by child path, so each of these children must exist under
            // this object.
            transform.FindChild("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "SocietyLvTitle");
            transform.FindChild("MiddlePanel/Top/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "lvUpinfo");
            transform.FindChild("SingelContribute/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "singelContri");
            transform.FindChild("AllContribute/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "currentContri");
            transform.FindChild("ContributeItems/ContributeGold/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "contribute");
            transform.FindChild("ContributeItems/ContributeItem/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "contribute");
            transform.FindChild("ContributeItems/ContributeGold/TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "goldTips");
            transform.FindChild("ContributeItems/ContributeItem/TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "itemTips");
        }
    }
}
