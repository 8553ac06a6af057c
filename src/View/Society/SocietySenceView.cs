/*
 * Shows the society boss floors one at a time. The current fight floor and the per-floor clear
 * records come either from a Sociaty.showFight request or from JSON handed in, and the boss data
 * comes from StaticHttpData. _currentLayer is a zero-based index into _bossInfo. The left and
 * right arrows step that index, SetLayer slides the panel out, and SetCurrentLayer then fills the
 * title, clear record, buff, rewards and battle button before sliding the panel back in. The
 * battle button asks for confirmation, posts Sociaty.fight, plays the combat, and passes the
 * response to SocietyController. InitSence or InitWithJson must run first, because they load
 * _bossInfo and bind the buttons.
 */
namespace Galletor.Hunter.View.Society
{
    using DG.Tweening;
    using LitJson;
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Galletor.Framework.Log;
    using Galletor.Hunter;
    using Galletor.Hunter.Combat.Data;
    using Galletor.Hunter.Controller.Activity;
    using Galletor.Hunter.Controller.CombatUI;
    using Galletor.Hunter.Controller.Props;
    using Galletor.Hunter.Controller.Society;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Framework.Net;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Model.Package;
    using Galletor.Hunter.Model.Society;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Util;
    using Galletor.Hunter.View.Activity;
    using Galletor.Hunter.View.Common;

    public class SocietySenceView : MonoBehaviour
    {
        /// <summary>
        /// Slide direction for the next layer change; true means the new floor enters from the
        /// right (set by the right arrow and by InitWithJson).
        /// </summary>
        private bool _fromLeft;
        /// <summary>
        /// Whether the shown floor has a clear record; SetPassInfo sets it and FightSence passes it
        /// to the combat UI.
        /// </summary>
        private bool _hasPassSence;
        private SocietyVO _societyInfo;
        /// <summary>
        /// Starts empty so that SetPassInfo can loop before any server data has arrived.
        /// </summary>
        private JsonData[] _passUserInfos = new JsonData[0];
        /// <summary>
        /// Zero-based index of the floor on screen; the floor number shown to the player is this
        /// value plus one.
        /// </summary>
        private int _currentLayer;
        /// <summary>
        /// The server's current fight floor, one-based; SetCurrentLayer compares it with
        /// _currentLayer + 1 to decide the battle button state.
        /// </summary>
        private int _levelNow;
        private GuildBossVO[] _bossInfo;
        public Button BattleBtn;
        public GameObject BuffInfoGO;
        public GameObject ItemGrid;
        public Button LeftBtn;
        public GameObject MoveGO;
        public Text NotPassText;
        public Text PassLevelText;
        public Text PassNameText;
        public ImgStrView PassBattleISV;
        public Text PassTimeText;
        public GameObject PassUserInfoGO;
        public Image PersonImg;
        public Button RightBtn;
        public Text TitleText;
        public GameObject VipGO;
        
        private void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Common/icon-yijisha");
            Sprite sprite = Resources.Load<Sprite>(path);
            base.transform.Find("Mask/MoveGo/Img/KilledImage").GetComponent<Image>().sprite = sprite;
            base.transform.FindChild("Mask/MoveGo/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "SenceGetItem");
            base.transform.FindChild("Mask/MoveGo/Info/NotpassText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "noPass");
            base.transform.FindChild("Mask/MoveGo/BuffText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "SenceTips");
        }

        /// <summary>
        /// Asynchronous: the floor data and the button bindings only exist after the showFight
        /// response arrives. The first display has no slide.
        /// </summary>
        public void InitSence(SocietyVO info)
        {
            this._societyInfo = info;
            HTTP.JsonAct("?act=Sociaty.showFight", null, delegate (GameResponse ret) {
                // LitJson's explicit conversion reads the JSON number as an int.
                this._levelNow = (int) ret.data["sociatyFightFloor"];
                if (ret.data["sociatyFight"] != null)
                {
                    this._passUserInfos = ret.data["sociatyFight"].asList().ToArray();
                }
                this._bossInfo = Singleton<StaticHttpData>.Instance.GetGulideBossByLvs();
                if (this._bossInfo == null)
                {
                    MLogger.LogError("Cant Find Society BOSS", null);
                }
                else
                {
                    // Opens on the current fight floor. For example, a floor of 3 gives index 2.
                    // With no floor (0 or less), the view opens on the last boss; with 10 bosses
                    // that is index 9.
                    if (this._levelNow > 0)
                    {
                        this._currentLayer = this._levelNow - 1;
                    }
                    else
                    {
                        this._currentLayer = this._bossInfo.Length - 1;
                    }
                    this.BindBtn();
                    this.SetLayer(false);
                }
            }, true, false);
        }

        /// <summary>
        /// Synchronous counterpart of InitSence for data already held. It sets _fromLeft to true
        /// and shows the slide, so the refreshed floor enters from the right.
        /// </summary>
        public void InitWithJson(SocietyVO info, JsonData data)
        {
            this._societyInfo = info;
            this._levelNow = (int) data["sociatyFightFloor"];
            this._bossInfo = Singleton<StaticHttpData>.Instance.GetGulideBossByLvs();
            if (data["sociatyFight"] != null)
            {
                this._passUserInfos = data["sociatyFight"].asList().ToArray();
            }
            if (this._bossInfo == null)
            {
                MLogger.LogError("Cant Find Society BOSS", null);
            }
            else
            {
                if (this._levelNow > 0)
                {
                    this._currentLayer = this._levelNow - 1;
                }
                else
                {
                    this._currentLayer = this._bossInfo.Length - 1;
                }
                this.BindBtn();
                this._fromLeft = true;
                this.SetLayer(true);
            }
        }

        /// <summary>
        /// The arrows hide at the two ends, so ClickLeftBtn and ClickRightBtn can never move
        /// _currentLayer outside _bossInfo.
        /// </summary>
        private void SetLayer(bool showEffect = true)
        {
            if (this._currentLayer == 0)
            {
                this.LeftBtn.gameObject.SetActive(false);
            }
            else
            {
                this.LeftBtn.gameObject.SetActive(true);
            }
            if (this._currentLayer == (this._bossInfo.Length - 1))
            {
                this.RightBtn.gameObject.SetActive(false);
            }
            else
            {
                this.RightBtn.gameObject.SetActive(true);
            }
            if (showEffect)
            {
                // The panel slides off to the side opposite its entry point, and the content swaps
                // in OnComplete while it is off-screen. For example, the right arrow sets
                // _fromLeft, so offset is 640: the panel moves to x = -640, then SetCurrentLayer
                // places it at +640 and slides it to 0.
                int offset = this._fromLeft ? 640 : -640;
                this.MoveGO.transform.DOLocalMoveX(-offset, 0.1f, false).OnComplete(delegate {
                    this.SetCurrentLayer(showEffect);
                });
            }
            else
            {
                this.SetCurrentLayer(showEffect);
            }
        }

        /// <summary>
        /// Fills the floor's contents and picks one of four battle button states. If the boss needs
        /// a higher guild level than the society has, the button is grey with the lock mark. If
        /// this is the current fight floor, the button is active. If the floor is beyond the
        /// current one, the button is grey without the lock. If the floor is earlier, the button is
        /// hidden and the boss is shown greyed and marked killed.
        /// </summary>
        private void SetCurrentLayer(bool showEffect)
        {
            // The title shows the one-based floor number.
            this.TitleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietySenceView", "TitleText", new object[] { this._currentLayer + 1 });
            this.SetPassInfo();
            this.SetItem();
            if (showEffect)
            {
                int offset = this._fromLeft ? 640 : -640;
                this.MoveGO.transform.localPosition = new Vector3(offset, 0f);
                this.MoveGO.transform.DOLocalMoveX(0f, 0.1f, false);
            }
            // Resets the boss image first, because the same objects are reused for every floor and
            // only the earlier-floor branch sets them again.
            this.PersonImg.material = null;
            this.PersonImg.transform.FindChild("KilledImage").gameObject.SetActive(false);
            // The guild level check comes first, so a locked floor shows the lock even when it is
            // the current fight floor.
            if (this._bossInfo[this._currentLayer].guild_lv > this._societyInfo.level)
            {
                Material material = Resources.Load<Material>("Materials/Grey Material");
                this.BattleBtn.interactable = false;
                this.BattleBtn.gameObject.SetActive(true);
                this.BattleBtn.GetComponent<Image>().material = material;
                this.BattleBtn.transform.FindChild("Image").GetComponent<Image>().material = material;
                this.BattleBtn.transform.FindChild("Unlock").gameObject.SetActive(true);
            }
            else
            {
                // For example, with _levelNow 3, index 2 is active, indexes 0 and 1 are killed,
                // and indexes 3 and up are grey. With _levelNow 0, every unlocked index is greater
                // than -1, so all of them are grey.
                if (this._currentLayer == (this._levelNow - 1))
                {
                    this.BattleBtn.gameObject.SetActive(true);
                    this.BattleBtn.interactable = true;
                    this.BattleBtn.GetComponent<Image>().material = null;
                    this.BattleBtn.transform.FindChild("Image").GetComponent<Image>().material = null;
                    this.BattleBtn.transform.FindChild("Unlock").gameObject.SetActive(false);
                }
                else
                {
                    if (this._currentLayer > (this._levelNow - 1))
                    {
                        Material material = Resources.Load<Material>("Materials/Grey Material");
                        this.BattleBtn.interactable = false;
                        this.BattleBtn.gameObject.SetActive(true);
                        this.BattleBtn.GetComponent<Image>().material = material;
                        this.BattleBtn.transform.FindChild("Image").GetComponent<Image>().material = material;
                        this.BattleBtn.transform.FindChild("Unlock").gameObject.SetActive(false);
                    }
                    else
                    {
                        this.BattleBtn.gameObject.SetActive(false);
                        this.PersonImg.material = Resources.Load<Material>("Materials/Grey Material");
                        this.PersonImg.transform.FindChild("KilledImage").gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the clear record whose sociatyFightFloor equals the shown floor number. If several
        /// records match, the last one wins.
        /// </summary>
        private void SetPassInfo()
        {
            JsonData data = null;
            foreach (JsonData passInfo in this._passUserInfos)
            {
                int floor = (int) passInfo["sociatyFightFloor"];
                if (floor == (this._currentLayer + 1))
                {
                    data = passInfo;
                }
            }
            // A floor counts as cleared only when a matching record exists and the index is below
            // the number of records.
            if ((this._currentLayer >= this._passUserInfos.Length) || (data == null))
            {
                this.PassUserInfoGO.gameObject.SetActive(false);
                this.NotPassText.gameObject.SetActive(true);
                this.SetBuff(false);
                this._hasPassSence = false;
            }
            else
            {
                this._hasPassSence = true;
                this.PassUserInfoGO.gameObject.SetActive(true);
                this.NotPassText.gameObject.SetActive(false);
                this.SetBuff(true);
                int vipLv = (int) data["viplv"];
                // The digit sprite is loaded by a path built from the VIP level itself.
                this.VipGO.transform.FindChild("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + vipLv);
                // A positive VIP level shows the VIP2 badge; level 0 shows the plain VIP badge.
                if (vipLv > 0)
                {
                    this.VipGO.transform.FindChild("VIP").gameObject.SetActive(false);
                    this.VipGO.transform.FindChild("VIP2").gameObject.SetActive(true);
                }
                else
                {
                    this.VipGO.transform.FindChild("VIP").gameObject.SetActive(true);
                    this.VipGO.transform.FindChild("VIP2").gameObject.SetActive(false);
                }
                this.PassLevelText.text = string.Format("LV{0}", data["lv"]);
                this.PassNameText.text = data["name"].GetType<string>();
                int fightVal = (int) data["fightVal"];
                this.PassBattleISV.SetValue(fightVal, false, ImgStrView.PivotType.Left);
                // ct holds seconds since the Unix epoch.
                int passTime = (int) data["ct"];
                // The epoch is converted to local time first, so the displayed date is in the
                // device's time zone.
                System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
                // Appending seven zeros multiplies the seconds by 10^7, which turns them into
                // 100-nanosecond ticks. For example, ct = 100 becomes 1000000000 ticks, which is
                // 100 seconds.
                long ticks = long.Parse(passTime + "0000000");
                TimeSpan span = new TimeSpan(ticks);
                System.DateTime passDate = startTime.Add(span);
                this.PassTimeText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietySenceView", "PassTimeText", new object[] { passDate.Year, passDate.Month, passDate.Day });
            }
        }

        /// <summary>
        /// Bright green text and a normal icon mean the floor is cleared and the buff is active;
        /// grey text and a grey icon mean it is not.
        /// </summary>
        private void SetBuff(bool hasBuff)
        {
            if (hasBuff)
            {
                this.BuffInfoGO.transform.FindChild("Text").GetComponent<Text>().color = new Color(0.34f, 0.95f, 0.04f);
                this.BuffInfoGO.transform.FindChild("Icon").GetComponent<Image>().material = null;
            }
            else
            {
                Material material = Resources.Load<Material>("Materials/Grey Material");
                this.BuffInfoGO.transform.FindChild("Text").GetComponent<Text>().color = new Color(0.7f, 0.7f, 0.7f);
                this.BuffInfoGO.transform.FindChild("Icon").GetComponent<Image>().material = material;
            }
            // Old listeners are removed first, so each floor change leaves exactly one handler.
            // That handler captures this call's hasBuff value.
            this.BuffInfoGO.GetComponent<Button>().onClick.RemoveAllListeners();
            this.BuffInfoGO.GetComponent<Button>().onClick.AddListener(delegate {
                string msg = Singleton<LanguageSystem>.Instance.getText("SocietySenceView", "stronger");
                if (hasBuff)
                {
                    msg = msg + Singleton<LanguageSystem>.Instance.getText("SocietySenceView", "activate");
                }
                else
                {
                    msg = msg + Singleton<LanguageSystem>.Instance.getText("SocietySenceView", "inactivate");
                }
                DialogSystem.Instance.ShowTipsDialog(msg, 500, null);
            });
        }

        /// <summary>
        /// Rebuilds the reward row from scratch for each floor. It adds one icon each for gold
        /// above zero, experience above zero and a non-empty item_id, so the row holds zero to
        /// three icons.
        /// </summary>
        private void SetItem()
        {
            DisplayUtils.DestoryAllChildren(this.ItemGrid.transform);
            if (this._bossInfo[this._currentLayer].gold > 0)
            {
                int gold = this._bossInfo[this._currentLayer].gold;
                GameObject goldIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", this.ItemGrid.transform);
                goldIcon.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                goldIcon.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                goldIcon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", gold);
            }
            if (this._bossInfo[this._currentLayer].exp > 0)
            {
                int exp = this._bossInfo[this._currentLayer].exp;
                GameObject expIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", this.ItemGrid.transform);
                expIcon.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
                expIcon.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                expIcon.transform.FindChild("NumText").GetComponent<Text>().text = string.Format("×{0}", exp);
            }
            if (!string.IsNullOrEmpty(this._bossInfo[this._currentLayer].item_id))
            {
                Model.Package.PackageInfoVO packageInfoVo = new Model.Package.PackageInfoVO();
                // item_id is stored as a numeric string and parsed into the package item id shown
                // by ItemIconView.
                packageInfoVo.itemId = int.Parse(this._bossInfo[this._currentLayer].item_id);
                GameObject itemIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", this.ItemGrid.transform);
                itemIcon.GetComponent<ItemIconView>().Init(packageInfoVo, delegate (Model.Package.PackageInfoVO itemvo, object extra) {
                    DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn, null, 0, null);
                });
            }
        }

        private void FightSence()
        {
            // The combat log comes from the fightResult field of the response. The full response
            // data then goes to SocietyController once the combat UI calls back.
            HTTP.JsonAct("?act=Sociaty.fight", null, delegate (GameResponse ret) {
                CombatLog log = ret.data["fightResult"].GetType<CombatLog>();
                // The coroutine runs on M6Main.Instance rather than this view, so its lifetime is
                // tied to that object.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveSocietySenceData(log, this._hasPassSence, delegate {
                    SocietyController.Instance.RefreshSocietySence(ret.data);
                }));
            }, true, false);
        }

        private void ClickLeftBtn()
        {
            // The direction is set before the index changes, because SetLayer reads _fromLeft
            // right away to pick the slide offset.
            this._fromLeft = false;
            this._currentLayer--;
            this.SetLayer(true);
        }

        private void ClickRightBtn()
        {
            this._fromLeft = true;
            this._currentLayer++;
            this.SetLayer(true);
        }

        /// <summary>
        /// Listeners are removed before being added, so calling InitSence or InitWithJson again
        /// does not stack handlers.
        /// </summary>
        private void BindBtn()
        {
            this.LeftBtn.onClick.RemoveAllListeners();
            this.LeftBtn.onClick.AddListener(new UnityAction(this.ClickLeftBtn));
            this.RightBtn.onClick.RemoveAllListeners();
            this.RightBtn.onClick.AddListener(new UnityAction(this.ClickRightBtn));
            this.BattleBtn.onClick.RemoveAllListeners();
            // Fighting needs a confirmation: FightSence runs only from the confirm action of
            // CombatJumpDialog.
            this.BattleBtn.onClick.AddListener(delegate {
                DialogSystem.Instance.CombatJumpDialog(Singleton<LanguageSystem>.Instance.getText("SocietySenceView", "challenge"), new Action(this.FightSence));
            });
        }
    }
}
