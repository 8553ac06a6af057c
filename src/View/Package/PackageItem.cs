/*
 * Drives one backpack grid slot, which is either an item slot or a locked slot. For an item,
 * SetItem fills the icon, the level or count text and the quality frame from a PackageInfoVO, then
 * binds the button to OnItemBtn. OnItemBtn opens a tips dialog, and the button pressed in it comes
 * back through ItemBtnClick to sell, use or equip. For a locked slot, InitLockGrid,
 * SetCountdownTime and UnlockGrid drive a countdown instead. Update recomputes the remaining
 * seconds from EndTime and server time, and TimerCallBack asks PackageController to open the grid
 * once the countdown goes negative.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Package
{
    public class PackageItem : MonoBehaviour
    {
        /// <summary>
        /// Slot index handed to PackageController.OpenLockGrid by both the click path and the timer
        /// path.
        /// </summary>
        public int GridNum;
        /// <summary>
        /// Item bound by SetItem and read by every click handler. The equip success callback sets
        /// it to null.
        /// </summary>
        public PackageInfoVO ItemInfo;
        /// <summary>
        /// Gates Update. SetCountdownTime sets it and UnlockGrid clears it.
        /// </summary>
        private bool currentDownTimer;
        /// <summary>
        /// Seconds left until EndTime. For example, EndTime 1000 with server time 940 gives 60,
        /// shown as "00:01:00".
        /// </summary>
        private int CountDown;
        /// <summary>
        /// Absolute server time at which the countdown reaches zero.
        /// </summary>
        private int EndTime;

        private void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Package/zi_xianshi");
            transform.Find("Limit/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void SetItem(PackageInfoVO PackageInfo,int num)
        {
            ItemInfo = PackageInfo;
            this.GridNum = num;
            //设置图标
            transform.FindChild("Item").gameObject.SetActive(true);
            // An icon value of "0" falls back to the icon/item_1 sprite instead of loading
            // "icon/0".
            if (ItemInfo.ItemVO.icon == "0") {
                transform.FindChild("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else {
                transform.FindChild("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/" + ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            transform.FindChild("Item").GetComponent<Image>().SetNativeSize();
            // A positive et already behind server time greys the icon. A positive et still ahead
            // shows the Limit badge. An et of zero or less does neither.
            if (PackageInfo.et > 0 && PackageInfo.et <TimeManager.NowServer) {
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                transform.FindChild("Item").GetComponent<Image>().material = mat;
            }
            else if (PackageInfo.et>0)
            {
                transform.FindChild("Limit").gameObject.SetActive(true);
            }
         
            if (ItemInfo.ItemVO.type == (int)ItemType.Equipment)
            {
                // Levels 1 to 9 show "+n" and level 0 hides the text. Any other value, such as 12
                // or a negative one, shows the Diamond marker instead.
                if (ItemInfo.level < 10&&ItemInfo.level >0)
                {
                    transform.FindChild("Text").GetComponent<Text>().text = string.Format("+{0}", ItemInfo.level);
                }else if (ItemInfo.level ==0)
                {
                    transform.FindChild("Text").gameObject.SetActive(false);
                }
                else
                {
                    transform.FindChild("Diamond").gameObject.SetActive(true);
                }

                transform.FindChild("Num").GetComponent<Text>().text = string.Format("Lv.{0}", ItemInfo.ItemVO.level);
                // The item's required level is shown in red when it is above the player's level,
                // and in green otherwise.
                if (ItemInfo.ItemVO.level > Singleton<UserModel>.Instance.Level)
                {
                    transform.FindChild("Num").GetComponent<Text>().color = new Color(0.9f, 0.08f, 0.00f);
                }
                else
                {
                    transform.FindChild("Num").GetComponent<Text>().color = new Color(0.34f, 0.95f, 0.04f);
                }
            }
            else
            {
                // Items that are not equipment show their stack count instead, for example "×5".
                transform.FindChild("Num").GetComponent<Text>().text = string.Format("×{0}", ItemInfo.num);
            }

            //品质
            var effect = transform.GetComponent<UIUVEffectItem>();
            // The frame is reset to icon/0 and any previous effect is destroyed first. This stops
            // a reused slot from keeping an earlier item's frame or effect, and any quality not
            // matched below keeps this default.
            transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (effect != null)
            {
                effect.DestoryEffect();
            }

            // Rare and Legend also configure the UV effect, with different textures but identical
            // parameters. Normal and Good only swap the frame.
            switch (ItemInfo.ItemVO.quality)
            {
                case ItemQuality.Normal:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;

                    break;
                case ItemQuality.Good:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;

                    break;
                case ItemQuality.Rare:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }

            // Removing listeners before adding means repeated SetItem calls on the same slot bind
            // OnItemBtn once, not several times.
            transform.GetComponent<Button>().interactable = true;
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(OnItemBtn);
        }

        private void OnItemBtn()
        {
            //在新手引导，是否点击
            if (Singleton<UserModel>.Instance.NewHand < 11 && Singleton<UserModel>.Instance.NewHand > 0)
            {
                NewHandsController.Instance.Step10(ItemInfo);
                return;
            }
            // pb picks the dialog's button set, and disable stays null unless a level check fails.
            // For example, a Consume item needing level 8 with the player at level 5 gives {true,
            // false}.
            PropsController.PropsButton pb = PropsController.PropsButton.NullBtn;
            bool[] disable = null;
            switch (ItemInfo.ItemVO.type)
            {
                case (int)ItemType.Consume://道具
                    if (Singleton<UserModel>.Instance.Level < ItemInfo.ItemVO.level)
                    {
                        disable = new bool[] { true, false };
                    }
                    pb = PropsController.PropsButton.useItem;
                    break;
                case (int)ItemType.Equipment://装备
                    if (Singleton<UserModel>.Instance.Level < ItemInfo.ItemVO.level)
                    {
                        disable = new bool[] { false, true };
                    }
                    pb = PropsController.PropsButton.Package;
                    break;
                case (int)ItemType.Material://材料
                case (int)ItemType.Gem://宝石
                    pb = PropsController.PropsButton.material;
                    break;
                case (int)ItemType.GodHead://神器
                    // A GodHead item is flagged when there is no GodHead at all, or when its
                    // godHood.lv is below the item's level.
                    if (GodHeadController.Instance.GodHead == null || GodHeadController.Instance.GodHead.godHood.lv < ItemInfo.ItemVO.level)
                    {
                        disable = new bool[] { false, true };
                    }
                    pb = PropsController.PropsButton.Package;
                    break;
                // Type 9 and unknown types keep NullBtn and a null disable array.
                case 9:
                    break;
                default:
                    break;
            }
            AudioManager.Instance.PlayClick();
            // ItemBtnClick is passed as the dialog callback and receives the GameObject that was
            // pressed.
            DialogSystem.Instance.ShowItemTipsDialog(ItemInfo, ItemBtnClick, pb, disable, 0, null);
        }

        public void ItemBtnClick(GameObject click)
        {
            // Dispatch is by the pressed object's name, so renaming buttons in the dialog prefab
            // breaks the match. Unknown names do nothing here.
            switch (click.name)
            {
                #region
                case "sell_btn"://出售

                    SellItem();
                    break;
                case "use_btn"://使用
                    PackageController.Instance.useItem(ItemInfo);

                    break;
                case "equip_Btn"://装备

                    if (ItemInfo.ItemVO.type == (int)ItemType.Equipment)//装备
                    {
                        EquipItem();
                    }
                    else if (ItemInfo.ItemVO.type == 5)//神器
                    {

                    }

                    break;
                default:
                    break;
                    #endregion
            }
            // Removing before adding keeps InitPackage subscribed exactly once, however many
            // clicks occur. It runs after every click, including unknown names, and
            // PackageView.OnHide removes it again.
            Singleton<PackageModel>.Instance.PackageDataChanged -= PackageController.Instance.InitPackage;
            Singleton<PackageModel>.Instance.PackageDataChanged += PackageController.Instance.InitPackage;
        }

        private void SellItem()
        {
            // Posts the userItemId to the sell URL. On response, the gold shown is sale_price
            // parsed as an int times num, so "30" with 4 items shows 120. The item leaves the
            // model only when the confirm callback runs.
            WWWForm wForm = new WWWForm();
            wForm.AddField("userItemId", ItemInfo.userItemId);
            HTTP.json(Framework.Config.Config.HTTPROOT + UrlConfig.PACKAGE_SELLITEM, wForm, (GameResponse ret) =>
            {
                AudioManager.Instance.PlaySell();
                DialogSystem.Instance.ShowConfirmDialog("您本次出售获得" + int.Parse(ItemInfo.ItemVO.sale_price) * ItemInfo.num + "金币", () =>
                {
                    Singleton<PackageModel>.Instance.DelPackageItem(ItemInfo, true);
                }, null);
            }, true, false);
        }

        private void EquipItem()
        {
            EquipmentPart ep;
            // sub_type 1 and 2 both map to the weapon slot, and any unlisted sub_type also falls
            // back to weapon.
            switch (ItemInfo.ItemVO.sub_type)
            {
                case 1://武器
                    ep = EquipmentPart.weapon;
                    break;
                case 2://副手
                    ep = EquipmentPart.weapon;
                    break;
                case 3://头盔
                    ep = EquipmentPart.helmet;
                    break;
                case 4://衣服
                    ep = EquipmentPart.clothe;
                    break;
                case 5://裤子
                    ep = EquipmentPart.pant;
                    break;
                case 6://腰带
                    ep = EquipmentPart.belt;
                    break;
                case 7://鞋
                    ep = EquipmentPart.shoe;
                    break;
                case 8://戒指
                    // A ring goes into ring1 when it is empty, otherwise into ring2 when that is
                    // empty. With both filled, the lower Power is replaced, and a tie such as 100
                    // against 100 replaces ring2.
                    EquipmentVO ring1 = Singleton<EquipmentModel>.Instance.EquipmentByPart(EquipmentPart.ring1);
                    EquipmentVO ring2 = Singleton<EquipmentModel>.Instance.EquipmentByPart(EquipmentPart.ring2);
                    if (ring1 == null)
                    {
                        ep = EquipmentPart.ring1;
                    }
                    else if (ring2 == null)
                    {
                        ep = EquipmentPart.ring2;
                    }
                    else
                    {
                        ep = ring1.Power < ring2.Power ? EquipmentPart.ring1 : EquipmentPart.ring2;
                    }
                    break;
                case 9://项链
                    ep = EquipmentPart.necklace;
                    break;
                case 10://玉佩
                    ep = EquipmentPart.jade;
                    break;
                default:
                    ep = EquipmentPart.weapon;
                    break;
            }
            // Once the model reports success, the attribute panel is refreshed and this slot drops
            // its item reference.
            Singleton<EquipmentModel>.Instance.EquipFixup(ep, ItemInfo.itemId, ItemInfo.userItemId, () =>
            {
                AttributeController.Instance.Show();
                ItemInfo = null;
            });
        }

        /// <summary>
        /// Prepares a locked slot: it shows the Item image and binds clicks to ClickLockGrid
        /// instead of OnItemBtn.
        /// </summary>
        public void InitLockGrid(int num)
        {
            transform.FindChild("Item").GetComponent<Image>().gameObject.SetActive(true);
            this.GridNum = num;
            transform.GetComponent<Button>().interactable = true;
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(ClickLockGrid);
        }

        /// <summary>
        /// Time is an absolute server time. Because only the Hours, Minutes and Seconds of the
        /// TimeSpan are printed, whole days are dropped, so 90061 seconds shows "01:01:01".
        /// </summary>
        public void SetCountdownTime(int Time)
        {
            CountDown = Time- TimeManager.NowServer;
            EndTime = Time;
            //启动倒计时
            currentDownTimer = true;
            //更新锁的时间
            TimeSpan ts = new TimeSpan(0, 0, CountDown);
            transform.FindChild("LockTime").GetComponent<Text>().text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");

        }

        /// <summary>
        /// Runs only when the remaining seconds change. Below zero it asks the controller to open
        /// the grid with false and clears the text, while exactly zero still shows "00:00:00".
        /// </summary>
        public void  TimerCallBack()
        {
            if (CountDown < 0)
            {
                PackageController.Instance.OpenLockGrid(GridNum, false);
                transform.FindChild("LockTime").GetComponent<Text>().text = string.Empty;
            }
            else
            {
                //更新锁的时间
                TimeSpan ts = new TimeSpan(0, 0, CountDown);
                transform.FindChild("LockTime").GetComponent<Text>().text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");

            }
        }

        /// <summary>
        /// A player click opens the grid with true, unlike the timer path, which passes false.
        /// </summary>
        private void ClickLockGrid()
        {
            PackageController.Instance.OpenLockGrid(GridNum, true);
        }

        /// <summary>
        /// Ends the locked state: it hides the item image, disables and unbinds the button, stops
        /// the timer and clears the time text.
        /// </summary>
        public void UnlockGrid()
        {
            transform.FindChild("Item").GetComponent<Image>().gameObject.SetActive(false);
            this.GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().interactable = false;
            currentDownTimer = false;
            //锁时间
            transform.FindChild("LockTime").GetComponent<Text>().text = string.Empty;
            CountDown = 0;
        }


        /// <summary>
        /// Compares the newly computed remaining seconds with CountDown, so the text updates once
        /// per change in server time rather than every frame.
        /// </summary>
        private void Update()
        {
            if (!currentDownTimer) return;
            if (EndTime - TimeManager.NowServer == CountDown) return;
            CountDown = EndTime - TimeManager.NowServer;
            TimerCallBack();

        }
    }
}
