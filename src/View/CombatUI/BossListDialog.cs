/*
 * Shows the player's boss stages as a scrolling list and starts either a boss fight or a mop-up
 * from it. Init requests the boss list and the used mop-up count from the server. RefreshBossList
 * then builds one row per boss, and SetMopInfo sets up the mop-up button from the same response.
 * BossList and mopTime are filled only inside that response callback, so both refresh steps must
 * run after it. Each unlocked row's click handler closes the dialog and reaches ChooseBossBtn,
 * which posts the fight request and hands the returned CombatLog to the combat controller.
 */
using UnityEngine;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/BossListDialog")]
    public class BossListDialog : DialogBase
    {
        public GameObject grid;
        public Button MopUp_Button;
        public Text MopTimeText;
        /// <summary>
        /// Raw server entries. RefreshBossList reads "sid" from each, passes it to GetSence and
        /// uses it as the row name, and subtracts "num" from 3 to get the remaining challenges.
        /// </summary>
        List<LitJson.JsonData> BossList;
        /// <summary>
        /// Mop-ups already used; SetMopInfo compares it with the VIP quota and with 3.
        /// </summary>
        int mopTime;
        public void Init()
        {
            HTTP.JsonAct("?act=Fight.getBoss", null, ret => 
            {
                BossList = ret.Data["bossList"].asList();
                mopTime = (int)ret.data["bossMopupNum"];
                RefreshBossList();
                SetMopInfo();
            });
        }
        private void SetMopInfo()
        {
            // VIP quota of mop-ups, read as boss_quick_num from the entry for the player's current
            // VIP level.
            int vipBossMop = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv).boss_quick_num;
           string color;
            // There are three tiers. While VIP quota remains, the button mops up directly; below 3
            // uses, it asks for confirmation first; otherwise it is greyed out and disabled.
            // Example with quota 2: mopTime 1 goes direct, mopTime 2 leaves 0 and needs
            // confirmation, mopTime 3 disables the button.
            if (vipBossMop - mopTime > 0)
            {
                color = "#57F10B";
                MopUp_Button.GetComponent<Image>().material = null;
                MopUp_Button.transform.FindChild("Image").GetComponent<Image>().material = null;
                MopUp_Button.interactable = true ;
                // Clearing first means a repeated Init never stacks two handlers on the button.
                MopUp_Button.onClick.RemoveAllListeners();
                MopUp_Button.onClick.AddListener(MopUpExcute);
            }
            else if (mopTime<3)
            {
                color = "#57F10B";
                MopUp_Button.GetComponent<Image>().material = null;
                MopUp_Button.transform.FindChild("Image").GetComponent<Image>().material = null;
                MopUp_Button.interactable = true;
                MopUp_Button.onClick.RemoveAllListeners();
                MopUp_Button.onClick.AddListener(MopUpBtn);
            }
            else
            {
                color = "#E41401";
                // The grey material goes on both the button and its child image, so the whole
                // button reads as disabled.
                Material material = Resources.Load<Material>("Materials/Grey Material");
                MopUp_Button.GetComponent<Image>().material = material;
                MopUp_Button.transform.FindChild("Image").GetComponent<Image>().material = material;
                MopUp_Button.interactable = false;
            }
            // The chosen colour and the used count are substituted into the localized "MopTime"
            // template.
            MopTimeText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "MopTime", color, mopTime);
        }
        private void RefreshBossList()
        {
            // Rows are rebuilt from scratch on every refresh.
            RemoveAllChild(grid);
            // GameObject.Find looks up CombatLogPlayer by name, so this relies on that object
            // being active in the scene. Its current log's stageId decides which rows are locked.
            GameObject FightLogGO = GameObject.Find("CombatLogPlayer");
            int currentStageId = FightLogGO.GetComponent<Galletor.Hunter.Combat.CombatLogPlayer>().CurrentLog.stageId;

            int index = 0;
            for (int i = 0; i < BossList.Count; i++)
            {
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/CombatUI/BossListDetail", grid.transform);
                
                SenceVO sence = Singleton<StaticHttpData>.Instance.GetSence((int)BossList[i]["sid"]);
                NpcVO npc = Singleton<StaticHttpData>.Instance.GetNpc(sence.npc_id);
                
                obj.transform.FindChild("HeadIcon/Text").GetComponent<Text>().text = string.Format("Lv.{0}", npc.lv);
                // The row is named with its sid, and ChooseBossBtn later parses this name back
                // into the bossId sent to the server.
                obj.name = sence.sid.ToString();
                // Stages beyond the current one are locked: greyed out, showing the NPC level in
                // the "Lock" template, with no click handler attached.
                if (sence.sid > currentStageId)
                {
                    Material material = Resources.Load<Material>("Materials/Grey Material");
                    obj.transform.FindChild("SenceName").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "SenceName", sence.name);
                    obj.transform.FindChild("BossName").GetComponent<Text>().text = "<color=grey>" + npc.name + " Lv." + npc.lv + "</color>";
                    obj.transform.FindChild("Time").GetComponent<Text>().text =
                        Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "Lock", npc.lv );
                    obj.transform.FindChild("HeadIcon/HeadIcon").GetComponent<Image>().overrideSprite = Resources.Load("icon/head/74X74/" + npc.icon, typeof(Sprite)) as Sprite;
                    obj.transform.FindChild("HeadIcon/HeadIcon").GetComponent<Image>().material = material;
                    obj.transform.FindChild("HeadIcon/Text").GetComponent<Text>().text = string.Format("Lv.{0}", npc.lv);
                    // The row is disabled and gets no listener, so a locked row can never start a
                    // fight.
                    obj.GetComponent<Button>().interactable = false;
                    obj.GetComponent<Image>().material = material;
                }
                else
                {

                    obj.transform.FindChild("SenceName").GetComponent<Text>().text = sence.name;
                    obj.transform.FindChild("BossName").GetComponent<Text>().text = npc.name + " Lv." + npc.lv;

                    // Remaining challenges are 3 minus "num". For example, num 1 shows 2 in green,
                    // while num 3 leaves 0 and the text is replaced by "NoneTime" in red.
                    obj.transform.FindChild("Time").GetComponent<Text>().text =
                        Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "Time", 3-(int)BossList[i]["num"]);
                    if (3-(int)BossList[i]["num"] > 0)
                    {
                        obj.transform.FindChild("Time").GetComponent<Text>().color = Color.green;
                    }
                    else
                    {
                        obj.transform.FindChild("Time").GetComponent<Text>().color = Color.red;
                        obj.transform.FindChild("Time").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("BossListDialog", "NoneTime");
                    }
                    obj.transform.FindChild("HeadIcon/HeadIcon").GetComponent<Image>().overrideSprite = Resources.Load("icon/head/74X74/" + npc.icon, typeof(Sprite)) as Sprite;
                    obj.transform.FindChild("HeadIcon/Text").GetComponent<Text>().text = string.Format("Lv.{0}", npc.lv);
                    // The closure captures this copy of the name, so each row's handler sends its
                    // own sid.
                    string bname = obj.name;
                    obj.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // The dialog closes before the fight request is made.
                        close();
                        // When NewHand is 0, a CombatJumpDialog countdown runs first and
                        // ChooseBossBtn fires from its callback. Any other NewHand value starts
                        // the fight at once.
                        if (Singleton<UserModel>.Instance.NewHand == 0)
                        {
                            DialogSystem.Instance.CombatJumpDialog("挑战BOSS", () =>
                            {
                                ChooseBossBtn(bname);
                            });
                        }
                        else
                        {
                            ChooseBossBtn(bname);
                        }
                    });
                }
              
                // The row for the current stage gets NewIcon, and its position is kept for
                // scrolling.
                if (currentStageId == sence.sid)
                {
                    obj.transform.FindChild("NewIcon").gameObject.SetActive(true);
                    index = i;
                }
            }
            // Scrolls the grid 101 units per row, so index 4 gives y = 404. When the current stage
            // is the first row (or absent), the grid position is left unchanged.
            if (index != 0)
            {
                float y = 101 * index;
                grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, y);
            }
        }

        private void ChooseBossBtn(string name)
        {
            // If the controller reports special combat unavailable, nothing happens, even though
            // the dialog has already been closed by the click handler.
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                return;
            }
            // The name is the sid set as the row name in RefreshBossList; int.Parse throws
            // FormatException if it is not numeric.
            int bossSid = int .Parse( name);
         WWWForm from = new WWWForm();
            from.AddField("bossId", bossSid);
            HTTP.JsonAct("?act=Fight.fightBoss", from, ret=>
            {
                CombatLog log = ret.data.GetType<CombatLog>();
				// The coroutine runs on M6Main rather than on this dialog, which the click handler
				// closed before the request.
				M6Main.Instance.StartCoroutine( CombatUIController.Instance.BossFight(log));
                // During NewHand steps 1 through 22, the tutorial is advanced with an empty
                // ClickBG call.
                if (Singleton<UserModel>.Instance.NewHand > 0 && Singleton<UserModel>.Instance.NewHand < 23)
                {
                    Hunter.Controller.NewHand.NewHandsController.Instance.ClickBG(string.Empty); 
                }
            });
        }

        private void MopUpBtn()
        {
            // Used once the VIP quota is spent; MopUpExcute is passed as the callback of the
            // affirm dialog.
            DialogSystem.Instance.ShowAffirmDialog("是否确认扫荡？\n每次扫荡需消耗<color=#EA6D00>50钻石</color>", "扫荡BOSS", MopUpExcute);
        }

        private void MopUpExcute()
        {
            // Sends no form data; the reply carries the rewards and an optional packageChange.
            HTTP.JsonAct("?act=Fight.mopup",null ,ret=>
            {
                DialogSystem.Instance.ShowGetItemDialog(ret.data, "扫荡BOSS", "恭喜获得");
               
                // Inventory is updated only when the response includes packageChange.
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<Model.Package.PackageModel>.Instance.ModifyPackage(packageChange);
                }
                close();
            });
        }

        /// <summary>
        /// Instantiates a Resources prefab and parents it when a parent is given. It then resets
        /// local scale, position and rotation, and zeroes sizeDelta so the RectTransform's size
        /// matches its anchor area.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            Object prefab = Resources.Load(prefabPath);
            GameObject newObj = Object.Instantiate(prefab) as GameObject;
            if (parent != null)
            {
                newObj.transform.SetParent(parent.transform);
            }
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localEulerAngles = Vector3.zero;
            newObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return newObj;
        }

        /// <summary>
        /// Each child is detached before Destroy because Destroy is deferred to the end of the
        /// frame. Without SetParent(null), childCount would never drop and the loop would not end.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform t = parentGameObject.transform.GetChild(0);
                t.SetParent(null);
                Object.Destroy(t.gameObject);
            }
        }
        protected override void Awake()
        {
            // The mop-up button label sprite path is resolved through ResourceManager.GetPath
            // before loading.
            string path = Manager.ResourceManager.GetPath(false, true, "Common/WenZi/zi-yijiansaodang");
            CachedTransform.Find("MopUpBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            // Clicking the mask outside the dialog closes it.
            this.isClickMaskClose = true;
            base.Awake();
            base.transform.FindChild("TopName/Text").GetComponent<Text>().text = Framework.Common.Singleton<Framework.Language.LanguageSystem>.Instance.getText("combatUI", "bossListTitle");
            base.transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI","bossListTips");
           
        }
        /// <summary>
        /// Creates and shows the dialog through MonoView. Create does not call Init, so boss data
        /// loads only when Init is called on request.View.
        /// </summary>
        public MonoView.CreateViewRequest<BossListDialog> Create()
        {

            var request = MonoView.Create<BossListDialog>();
            request.View.Show();
            return request;
        }
    }
}
