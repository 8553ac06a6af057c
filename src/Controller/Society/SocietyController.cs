/*
 * Runs the society screen: one shared controller, bound to a SocietyView, switches between tab
 * panels and fills them from server requests. Init reads the player's society id and opens the
 * create tab when it is 0, otherwise the info tab. Every tab handler does the same steps: it
 * returns if its button is already current, hides the other panels with SetPanelAllOffExpact,
 * moves the "Choose" highlight, sets CurrentBtn (whose setter also swaps the button groups), then
 * loads its data. SocietyInfo and SocietyUsers come from the Sociaty.getSociaty callbacks and are
 * read later by the getters and by the manage and Dup tabs; they stay null until the first
 * response.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Shop;
using LitJson;
using System;
using System.Collections.Generic;
using Galletor.Hunter.View.Society;
using UnityEngine;
using Galletor.Hunter.Controller.Common;
using System.Linq;
using Galletor.Hunter.View.Shop;
using UnityEngine.UI;

namespace Galletor.Hunter.Controller.Society
{
    using Config = Galletor.Hunter.Framework.Config.Config; // Config.HTTPROOT 取的是这个类，不是命名空间 Galletor.Hunter.Config
    /// <summary>
    /// One instance serves the whole game through Instance; its constructor registers the sign-tip
    /// validator.
    /// </summary>
    public class SocietyController : BasicSceneController<SocietyView>
    {
        /// <summary>
        /// Created when the type is first used, so the constructor and its RegisterValidate call
        /// run then, before OnBind has given the controller a view.
        /// </summary>
        private static readonly SocietyController mInstance = new SocietyController();

        public bool sociaty_guide = false;

        /// <summary>
        /// Tab button that is selected now; null until the first tab opens, which is why each
        /// handler checks for null before comparing or clearing its highlight.
        /// </summary>
        private Button CurrentBtn
        {
            get
            {
                return this._currentBtn;
            }
            set
            {
                // The create, search and list buttons show the CreateSocietyBtns group and hide
                // HasSocietyBtns; any other button, Btn_Info included, does the opposite, so the
                // visible group follows whether the player is in a society.
                if (value == View.Btn_CreateSociety
                    || value == View.Btn_SearchSociety
                    || value == View.Btn_SocietyList)
                {
                    View.transform.FindChild("SocietyBtns/CreateSocietyBtns").gameObject.SetActive(true);
                    View.transform.FindChild("SocietyBtns/HasSocietyBtns").gameObject.SetActive(false);
                }
                else
                {
                    View.transform.FindChild("SocietyBtns/CreateSocietyBtns").gameObject.SetActive(false);
                    View.transform.FindChild("SocietyBtns/HasSocietyBtns").gameObject.SetActive(true);
                }

                this._currentBtn = value;
            }
        }

        public SocietyController()
        {
            // Registers ValidateShowSociety under the Society_Sign name, so ShowIconTipsController
            // can ask this controller whether to show that tip.
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Society_Sign.ToString(), ValidateShowSociety);
        }

        /// <summary>
        /// Copied from UserModel on every Init; 0 means the player has no society.
        /// </summary>
        private long SocietyId;

        /// <summary>
        /// Set only by the getSociaty callbacks and replaced on each response.
        /// </summary>
        private SocietyVO SocietyInfo;

        private List<UserVO> SocietyUsers;

        private Button _currentBtn;

        /// <summary>
        /// Full list from Sociaty.main; it is split into pages of ten on the client, not fetched
        /// page by page.
        /// </summary>
        private List<SocietyVO> SocietyList;

        /// <summary>
        /// One-based page of SocietyList shown now; reset to 1 each time the list tab opens.
        /// </summary>
        private int currentPage;

        public void Init()
        {
            // Read again on every Init, so a society joined or left since the last visit picks the
            // right first tab.
            SocietyId = Singleton<UserModel>.Instance.SocietyId;
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
            View.Show();
            if (SocietyId == 0)
            {
                SetCreateSocietyPanel();
            }
            else
            {
                GetSocietyInfo();
            }
        }

        public void RefreshSocietyInfo()
        {
            // Sends the same request as GetSocietyInfo and updates the cached info and members,
            // but only redraws the post view of SocietyInfoPanel and leaves the current tab as it
            // is.
            HTTP.json(Config.HTTPROOT + "?act=Sociaty.getSociaty", null, ret =>
            {
                SocietyInfo = ret.data["sociatyInfo"].GetType<SocietyVO>();
                SocietyUsers = ret.data["memberInfos"].GetType<UserVO[]>().ToList();
                View.SocietyInfoPanel.InitPostView(SocietyInfo);
            }, true);
        }

        /// <summary>
        /// Uses the cached SocietyInfo together with the caller's JSON, so a getSociaty response
        /// must already have arrived.
        /// </summary>
        public void RefreshSocietySence(JsonData data)
        {
            View.Show();
            View.SocietySencePanel.InitWithJson(SocietyInfo, data);
        }

        private void SetCreateSocietyPanel()
        {
            if (CurrentBtn != null)
            {
                // Returning when the tab is already current stops repeat clicks from rebuilding
                // the panel.
                if (CurrentBtn == View.Btn_CreateSociety) return;
            }
            SetPanelAllOffExpact(View.CreateSocietyPanel);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_CreateSociety;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);

            // Index num picks both the row under CreateInfoText and the language key "create
            // society" + num; each text threshold matches the numeric check beside it.
            SetSocietyCondition(0, "30", Singleton<UserModel>.Instance.Level >= 30);
            SetSocietyCondition(1, "1", Singleton<UserModel>.Instance.Viplv >= 1);
            SetSocietyCondition(2, "3,000,000", Singleton<UserModel>.Instance.Gold >= 3000000);
            SetSocietyCondition(3, "500", Singleton<UserModel>.Instance.Diamond >= 500);
        }

        /// <summary>
        /// Passes the second color when the condition is met and the first otherwise into
        /// getReplaceTxt with the threshold text, and shows the row's Image only when met; a level
        /// 25 player gets the first color and a hidden Image on row 0.
        /// </summary>
        private void SetSocietyCondition(int num, String condition, bool isComplete)
        {
            String[] colorTaggleOff = { "#E41401", "#57F10B" };
            String hexColor = isComplete ? colorTaggleOff[1] : colorTaggleOff[0];
            View.CreateInfoText.transform.GetChild(num).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("society", "create society" + num, hexColor, condition);
            if(isComplete)
            {
                View.CreateInfoText.transform.GetChild(num).FindChild("Image").gameObject.SetActive(true);
            }
            else
            {
                View.CreateInfoText.transform.GetChild(num).FindChild("Image").gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Checks the input name and the player's level, VIP level and gold before posting the name
        /// to Sociaty.create; each failed check shows a dialog and sends nothing.
        /// </summary>
        private void CreateSocietyBtn()
        {
            String societyName = View.Create_Input.text;
            if(societyName == string.Empty)
            {
                DialogSystem.Instance.ShowConfirmDialog("请输入公会名称", null, null);
                return;
            }
            
            // Length counts UTF-16 characters, so a name of seven Chinese characters passes and
            // eight are rejected.
            if(societyName.Length>7)
            {
                DialogSystem.Instance.ShowConfirmDialog("公会名称大于七个字", null, null);
                return;
            }

            if (Singleton<UserModel>.Instance.Level < 30 || Singleton<UserModel>.Instance.Viplv < 1
                || Singleton<UserModel>.Instance.Gold < 3000000)
            {
                DialogSystem.Instance.ShowConfirmDialog("条件不满足无法创建", null, null);
                return;
            }
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("name", societyName);
            HTTP.json(Config.HTTPROOT + "?act=Sociaty.create", wwwForm, ret=>
            {
                DialogSystem.Instance.ShowConfirmDialog("创建成功",
                    () =>
                    {
                        // Runs only after the success dialog is confirmed; CurrentBtn is still the
                        // create button then, so GetSocietyInfo's early return does not block the
                        // switch to the info tab.
                        GetSocietyInfo();
                    }, null);
            }, true);
        }

        private void ShowSocietyList()
        {
            if (CurrentBtn != null)
            {
                if (CurrentBtn == View.Btn_SocietyList) return;
            }
            SetPanelAllOffExpact(View.SocietyListPanel);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_SocietyList;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            // Reset before the request so a fresh list always starts on page 1.
            currentPage = 1;
            HTTP.JsonAct("?act=Sociaty.main", null, (ret) =>
            {
                // Replaces the whole cached list; paging below only reads this copy.
                SocietyList = ret.Data["list"].GetType<SocietyVO[]>().ToList();
                CreateSocietyList();
            }, true, false);
        }

        /// <summary>
        /// Shows page currentPage of SocietyList, ten rows a page, and sets the arrow buttons for
        /// that page.
        /// </summary>
        private void CreateSocietyList()
        {
            // Left is hidden on page 1, so LeftBtnClick can never take the page below 1.
            if (currentPage == 1)
            {
                View.Btn_Left.gameObject.SetActive(false);
            }
            else
            {
                View.Btn_Left.gameObject.SetActive(true);
            }

            // Ceiling division: 25 societies give 25 / 10 + 1 = 3 pages, 20 give 2, an empty list
            // gives 0.
            int PageTotal = SocietyList.Count % 10 == 0 ? SocietyList.Count / 10 : SocietyList.Count / 10 + 1;

            // With an empty list PageTotal is 0 and currentPage is 1, so Right is hidden too; it
            // is visible only below the last page, which keeps RightBtnClick in range.
            if (currentPage >= PageTotal)
            {
                View.Btn_Right.gameObject.SetActive(false);
            }
            else
            {
                View.Btn_Right.gameObject.SetActive(true);
            }

            RemoveAllChild(View.List_SocietyList);
            // Shows "0/0" for an empty list, otherwise for example "2/3".
            View.SocietyListPage.text = String.Format("{0}/{1}", PageTotal == 0 ? "0" : currentPage.ToString(), PageTotal);
            // Page 2 covers indices 10 to 19; the break stops at the end of the list, so page 3 of
            // 25 shows indices 20 to 24.
            for (int i = (currentPage - 1) * 10; i < (currentPage - 1) * 10 + 10; i++)
            {
                if (i >= SocietyList.Count)
                {
                    break;
                }
                GameObject go = CreateUi("GUI/Society/SocietyDetail", View.List_SocietyList);
                go.GetComponent<SocietyListDetail>().InitSociety(SocietyList[i]);
            }
        }

        private void LeftBtnClick()
        {
            currentPage--;
            CreateSocietyList();
        }

        private void RightBtnClick()
        {
            currentPage++;
            CreateSocietyList();
        }

        private void InitSearchSociety()
        {
            if (CurrentBtn != null)
            {
                if (CurrentBtn == View.Btn_SearchSociety) return;
            }
            SetPanelAllOffExpact(View.SearchSocietyPanel);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_SearchSociety;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
        }

        private void SearchSociety()
        {
            String societyName = View.SearchInput.text;
            // An empty query sends nothing and leaves the old results on screen.
            if (string.IsNullOrEmpty(societyName)) return;
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("name", societyName);
            HTTP.JsonAct("?act=Sociaty.search", wwwForm, (ret) =>
             {
                 List<SocietyVO> searchResult = ret.Data["list"].GetType<SocietyVO[]>().ToList();
                 // Old results are cleared before the new ones are added, even when nothing is
                 // found.
                 RemoveAllChild(View.SearchGridList);
                 if (searchResult.Count < 1)
                 {
                     DialogSystem.Instance.ShowConfirmDialog("未找到任何公会", null, null);
                 }
                 for (int i = 0; i < searchResult.Count; i++)
                 {
                     GameObject go = CreateUi("GUI/Society/SocietyDetail", View.SearchGridList);
                     go.GetComponent<SocietyListDetail>().InitSociety(searchResult[i]);
                 }

             }, true, false);
        }

        /// <summary>
        /// Called from Init, after a confirmed creation and from Btn_Info; the response replaces
        /// SocietyInfo and SocietyUsers, which the getters below read.
        /// </summary>
        public void GetSocietyInfo()
        {
            if (CurrentBtn != null)
            {
                if (CurrentBtn == View.Btn_Info) return;
            }
            SetPanelAllOffExpact(View.SocietyMemberPanel.gameObject);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Info;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            // The panel is switched before the request, so it is visible but empty until the
            // callback fills it.
            HTTP.json(Config.HTTPROOT + "?act=Sociaty.getSociaty", null, ret =>
            {
                SocietyInfo = ret.data["sociatyInfo"].GetType<SocietyVO>();
                SocietyUsers = ret.data["memberInfos"].GetType<UserVO[]>().ToList();
                View.SocietyMemberPanel.InitSocietyMember(SocietyInfo, SocietyUsers);
            }, true);
        }

        private void PostBtnClick()
        {
            if (CurrentBtn != null)
            {
                if (CurrentBtn == View.Btn_Manage) return;
            }
            SetPanelAllOffExpact(View.SocietyInfoPanel.gameObject);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Manage;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            // Uses the cached SocietyInfo and sends no request, so it shows whatever the last
            // getSociaty response held.
            View.SocietyInfoPanel.InitPostView(SocietyInfo);
        }

        private void SocietyWealfare()
        {
            if (CurrentBtn != null)
            {
                if (CurrentBtn == View.Btn_Welfare) return;
            }
            SetPanelAllOffExpact(View.WelfarePanel.gameObject);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Welfare;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            // Fetches ExcShop.main, builds only the Contribute goods, then shows the player's
            // contribution.
            HTTP.JsonAct("?act=ExcShop.main", null, ret =>
            {
                List<JsonData> goodsList = ret.data["goodsList"].asList();
                CreateExcItem(View.WelfareGrid.transform, goodsList);
                SetWelfareContri();
            }, true, false);
        }

        public void SetWelfareContri()
        {
            View.Wel_ContributeText.text = Singleton<UserModel>.Instance.contribution.ToString();
        }

        /// <summary>
        /// Clears the parent first, so repeat calls do not stack items.
        /// </summary>
        private void CreateExcItem(Transform parent, List<JsonData> goodsList)
        {
            DisplayUtils.DestoryAllChildren(parent);
            for (int i = 0; i < goodsList.Count; i++)
            {
                // The server entry gives only an id and a remaining count; the item's other data
                // comes from the static table by that id.
                ExcShopVO exc = Singleton<StaticHttpData>.Instance.GetExcShopBySid((int)goodsList[i]["id"]);
                // Goods of any other shop type in the response are skipped.
                if (exc.type != (int)ShopController.ShopType.Contribute)
                    continue;
                int remainNum = (int)goodsList[i]["remainNum"];
                GameObject ExcItem = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", parent);
                ExcItem.GetComponent<ShopItemDetail>().SetExcItemInfo(exc, ShopController.ShopType.Contribute, remainNum);
                
            }
        }

        private void SocietySence()
        {
            if (CurrentBtn != null)
            {
                if (CurrentBtn == View.Btn_Dup) return;
            }
            SetPanelAllOffExpact(View.SocietySencePanel.gameObject);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Dup;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            // Like the manage tab, draws from the cached SocietyInfo with no request.
            View.SocietySencePanel.InitSence(SocietyInfo);
        }

        private void SocietyManor()
        {
            if (CurrentBtn != null)
            {
                if (CurrentBtn == View.Btn_Manor) return;
            }
            
            SetPanelAllOffExpact(View.SocietyManorPanel.gameObject);

            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Manor;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);

            // Only the panel's own Init runs; nothing from this controller is passed to it.
            View.SocietyManorPanel.Init();
        }

        /// <summary>
        /// Runs base.OnBind first, then wires each tab button, the create and search buttons and
        /// the paging arrows to their handlers.
        /// </summary>
        protected override void OnBind(SocietyView view)
        {
            base.OnBind(view);
            View.Create_CreateSocietyBtn.onClick.AddListener(CreateSocietyBtn);
            View.Btn_Search.onClick.AddListener(SearchSociety);
            view.Btn_CreateSociety.onClick.AddListener(SetCreateSocietyPanel);
            view.Btn_SocietyList.onClick.AddListener(ShowSocietyList);
            view.Btn_SearchSociety.onClick.AddListener(InitSearchSociety);
            view.Btn_Left.onClick.AddListener(LeftBtnClick);
            view.Btn_Right.onClick.AddListener(RightBtnClick);
            view.Btn_Info.onClick.AddListener(GetSocietyInfo);
            view.Btn_Manage.onClick.AddListener(PostBtnClick);
            view.Btn_Welfare.onClick.AddListener(SocietyWealfare);
            view.Btn_Dup.onClick.AddListener(SocietySence);
            view.Btn_Manor.onClick.AddListener(SocietyManor);


        }

        /// <summary>
        /// Walks the view's direct children: "background" and "SocietyBtns" always stay on, the
        /// child whose name equals expactGO's name is switched on, and every other child is
        /// switched off. Matching is by name, so two children with that name would both be shown.
        /// </summary>
        private void SetPanelAllOffExpact(GameObject expactGO)
        {

            for (int i = 0; i < View.transform.childCount; i++)
            {
                GameObject go = View.transform.GetChild(i).gameObject;
                if (go.name == "background" || go.name == "SocietyBtns")
                {
                    go.SetActive(true);
                    continue;
                }
                else if (expactGO.name == go.name)
                {
                    go.SetActive(true);
                    continue;
                }
                else
                {
                    go.SetActive(false);
                }
            }
        }

        public int GetSocietyLv()
        {
            // Reads the cached info, so it needs a getSociaty response first.
            return SocietyInfo.level;
        }

        /// <summary>
        /// Sums MilitaryPower over the cached members; three members with 100, 200 and 300 give
        /// 600.
        /// </summary>
        public int GetAllBattleNum()
        {
            int res = 0;
            for (int i = 0; i < SocietyUsers.Count; i++)
            {
                res += SocietyUsers[i].MilitaryPower;
            }
            return res;
        }

        public string GetLeaderName()
        {
            string name = string.Empty;
            foreach (UserVO user in SocietyUsers)
            {
                // The leader id is turned into a string to match uid; with no match the result
                // stays empty, and with more than one the last match wins.
                if(user.uid == SocietyInfo.leader.ToString())
                {
                    name = user.name;
                }
            }
            return name;
        }

        /// <summary>
        /// Updates the cached value and the panel only; no request is sent here.
        /// </summary>
        public void SetApplyOpen(int apply)
        {
            SocietyInfo.needApply = apply;
            View.SocietyInfoPanel.SetApplyOpen(apply);
        }

        public void ApplySocietyInChat(int societyId, string societyName)
        {
            // Id 0 returns at once; below level 30 a dialog is shown instead of a request.
            if (societyId == 0) return;
            if (Singleton<UserModel>.Instance.Level < 30)
            {
                DialogSystem.Instance.ShowConfirmDialog("该功能未开启", null, null);
                return;
            }
            // The society name goes into a rich-text color tag inside the question; the apply
            // request is sent only if the player confirms.
            DialogSystem.Instance.ShowAffirmDialog("您确定要申请加入公会<color=fuchsia>[" + societyName + "]</color>吗?", "申请公会", () => 
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("sociatyId", societyId);
                HTTP.JsonAct("?act=Sociaty.apply", wwwForm, (ret) =>
                {
                    DialogSystem.Instance.ShowConfirmDialog("申请成功", null, null);
                }, true, false);
            }, null, false); 
        }

        /// <summary>
        /// True when UserModel.canSign is false; the JSON argument is not read.
        /// </summary>
        public bool ValidateShowSociety(JsonData jd)
        {
            bool res = false;
            if (!Singleton<UserModel>.Instance.canSign)
                res = true;
            return res;
        }

        public void InitSociety()
        {
            
        }

        /// <summary>
        /// Loads the prefab from Resources, puts the copy under parent when one is given, and
        /// resets local scale, position and rotation. A zero sizeDelta makes its rect equal to its
        /// anchor area.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object objPrefab = Resources.Load(prefabPath);
            GameObject ui = UnityEngine.Object.Instantiate(objPrefab) as GameObject;
            if (parent != null)
            {
                ui.transform.SetParent(parent.transform);
            }
            ui.transform.localScale = Vector3.one;
            ui.transform.localPosition = Vector3.zero;
            ui.transform.localEulerAngles = Vector3.zero;
            ui.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return ui;
        }

        /// <summary>
        /// Each child is detached before Destroy because Destroy takes effect only at the end of
        /// the frame; without SetParent(null) childCount would not drop and the loop would never
        /// end.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);
                child.SetParent(null);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Returns the one instance created at type initialization; it never returns null.
        /// </summary>
        public static SocietyController Instance
        {
            get
            {
                return mInstance;
            }
        }
    }
}
