/*
 * Drives one shared forge panel in two modes: strengthening an item's plus level and advancing it
 * to its next tier. A caller picks the mode by calling SetStrengInfo or SetAdvanceInfo with the
 * selected item. Each setup fills the shared labels, icons, stat comparison and cost texts, and
 * stores the item, material count and gold price in fields. It also rebinds the shared button's
 * click handler. The click handlers read those fields back to check gold and materials, open a
 * shop or purchase dialog when something is short, and otherwise call ForgeController.OnBtnClick,
 * so a setup call must come before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using DG.Tweening;
using LitJson;
using Galletor.Hunter.Config;

using Galletor.Hunter.Model.Equipment;

namespace Galletor.Hunter.View.Forge
{
    public class ShowEquipView:MonoBehaviour
    {
        
        /// <summary>
        /// Strengthen mode shows the TopItem child and advance mode shows the AdvanceItem child
        /// with its before and after slots; both are drawn by SetIconInfo.
        /// </summary>
        public GameObject TopView;		//共用的上方物品view
        
        /// <summary>
        /// The plusNum and BattleNum children hold before and after label pairs, and each setup
        /// rewrites their captions and values.
        /// </summary>
        public GameObject ChangeInfo;	//共用的属性变化view
        
        /// <summary>
        /// The probability, material and price children get their captions from the language table
        /// and their values from the matching parameterless setup method.
        /// </summary>
        public GameObject UseInfo;		//共用的消耗品view
        
        /// <summary>
        /// Awake loads the sprites for the streng and advance children; the click handler is
        /// replaced on every setup, so the last mode set decides which checks run.
        /// </summary>
        public Button UseBtn;			//共用的强化和进阶按钮
        
        /// <summary>
        /// 选中的物品信息
        /// </summary>
        PackageInfoVO ChooseItem;
        
         /// <summary>
        /// 消耗原料的数量
        /// </summary>
        int materialNum;

        /// <summary>
        /// 消耗金币的数量
        /// </summary>
        int priceNum;

        /// <summary>
        /// Filled only by SetAdvanceInfo(PackageInfoVO); the parameterless SetAdvanceInfo,
        /// ClickAdvanceBtn and isAdvanceMarterial read it, so they depend on that call coming
        /// first.
        /// </summary>
        AdvanceVO itemAd;

        /// <summary>
        /// Runs once before either setup and loads the button caption sprites through
        /// ResourceManager.GetPath.
        /// </summary>
        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Forge/zi-qianghua-red");
            transform.Find("UseBtn/streng").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi-jinjie-red");
            transform.Find("UseBtn/advance").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

		#region 强化相关函数
		/// <summary>
		/// 强化功能的初始化
		/// </summary>
		public void SetStrengInfo(PackageInfoVO Item)
        {
            // The item is stored first because SetStrengInfo() and ClickStrengBtn read the field,
            // not this parameter.
            ChooseItem = Item;
            //更改文字提示
            ChangeInfo.transform.FindChild("plusNum/TextBefore").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "intensify");
            ChangeInfo.transform.FindChild("plusNum/TextAfter").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "intensify");
            ChangeInfo.transform.FindChild("BattleNum/TextBefore").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "fighting");
            ChangeInfo.transform.FindChild("BattleNum/TextAfter").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "fighting");
            UseInfo.transform.FindChild("probability").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "intensify_probability");
            UseInfo.transform.FindChild("material").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "consumable_material");
            UseInfo.transform.FindChild("price").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "consumable_coin");
            //设置头像信息
            TopView.transform.FindChild("TopItem").gameObject.SetActive(true);
            // Only the single top icon is used here; advance mode uses the before and after pair
            // instead.
            SetIconInfo(TopView.transform.FindChild("TopItem").gameObject, ChooseItem);
            //设置属性信息
            SetStrengInfo();
           
            //设置按钮
            UseBtn.transform.FindChild("streng").gameObject.SetActive(true);
            // Plain assignment replaces any handler an earlier advance setup installed.
            EventTriggerListener.Get(UseBtn.gameObject).onClick = ClickStrengBtn;
        }
        
        /// <summary>
        /// 头像icon信息的初始化
        /// </summary>
        /// <param name="IconGO">Icon的GameObject</param>
        /// <param name="Info">Icon信息</param>
        void SetIconInfo(GameObject IconGO,PackageInfoVO Info)
        {
            // Fills an icon prefab (its Image, Level, Plus, Name and optional Diamond children)
            // from a package entry, then sets the frame and effect by quality.
            Image iconImage = IconGO.transform.FindChild("Image").GetComponent<Image>();
			
            // An icon id of "0" falls back to the item_1 sprite.
            if (Info.ItemVO.icon == "0")
                iconImage.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            else
                iconImage.overrideSprite = Resources.Load("icon/" + Info.ItemVO.icon, typeof(Sprite)) as Sprite;
            //1.赋值物品等级
            Text t_level = IconGO.transform.FindChild("Level").GetComponent<Text>();
            // LV shows the item definition's level (its tier), while Plus below shows the entry's
            // own strengthen level.
            t_level.text = string.Format("LV.{0}", Info.ItemVO.level);

            // Diamond is optional on the prefab, so hiding it is guarded.
            if (IconGO.transform.FindChild("Diamond") != null)
            {
                IconGO.transform.FindChild("Diamond").gameObject.SetActive(false);
            }

            //2.赋值物品名字
            IconGO.transform.FindChild("Plus").gameObject.SetActive(true);
            IconGO.transform.FindChild("Plus").GetComponent<Text>().text = string.Format("+{0}",Info.level);
            IconGO.transform.FindChild("Name").GetComponent<Text>().text = Info.ItemVO.name;
            // At strengthen level 10 the plus text is swapped for the Diamond marker.
            if (Info.level == 10)
            {
                IconGO.transform.FindChild("Plus").gameObject.SetActive(false);
                IconGO.transform.FindChild("Diamond").gameObject.SetActive(true);

            }

            //Effect
            UIUVEffectItem effItem = IconGO.GetComponent<UIUVEffectItem>();
            // Reusing the existing effect component and destroying its effect keeps repeated calls
            // on the same icon from stacking effects; an icon without one gets a new component.
            if (effItem != null)
            {
                effItem.DestoryEffect();
            }
            else
            {
                effItem = IconGO.AddComponent<UIUVEffectItem>();
            }
            // Quality picks the frame sprite on the root Image. Only purple and yellow also
            // configure an animated effect, and any other value leaves the frame as it was.
            switch (Info.ItemVO.quality)
            {
                case (int)enumColorTemp.white://白色装备
                {
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof (Sprite)) as Sprite;
                    break;
                }
                case (int)enumColorTemp.green:
                {
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof (Sprite)) as Sprite;
                    break;
                }
                case (int)enumColorTemp.blue:
                {
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof (Sprite)) as Sprite;
                    break;
                }
                case (int)enumColorTemp.purple:
                {
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof (Sprite)) as Sprite;
                    effItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4,
                        new Vector3(1.2f, 1.2f,1.2f),
                        16, 14, true, false);
                    break;
                }
                case (int)enumColorTemp.yellow:
                {
                    IconGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof (Sprite)) as Sprite;
                    effItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4,4,
                        new Vector3(1.2f, 1.2f, 1.2f),
                        16,14, true, false);
                    break;
                }
            }
            
        }

        /// <summary>
        /// 强化的装备属性的更改变化
        /// </summary>
        void SetStrengInfo() 
        {
            // Power is read before and after raising Level by one on this EquipmentVO, which gives
            // the battle value of the next plus level.
            var eq = new EquipmentVO(ChooseItem);
            ChangeInfo.transform.FindChild("plusNum/plusBefore").GetComponent<Text>().text = string.Format("+{0}",ChooseItem.level);
            ChangeInfo.transform.FindChild("plusNum/plusAfter").GetComponent<Text>().text = string.Format("+{0}",ChooseItem.level+1);
            ChangeInfo.transform.FindChild("BattleNum/battleBefore").GetComponent<Text>().text = eq.Power.ToString();
            eq.Level += 1;
            ChangeInfo.transform.FindChild("BattleNum/battleAfter").GetComponent<Text>().text =
                eq.Power.ToString();
            
            // Success chance falls by 5 points per plus level, so level 3 gives 85%.
            int chance =100- 5 * ChooseItem.level;
            UseInfo.transform.FindChild("probability/probabilityText").GetComponent<Text>().text = chance + "%";
            // Stored for ClickStrengBtn; level 3 needs (3+1)*3 = 12 strengthen gems.
            materialNum = (ChooseItem.level + 1)*3;
            UseInfo.transform.FindChild("material/materialText").GetComponent<Text>().text = Singleton<LanguageSystem>.
                Instance.getReplaceTxt("ShowEquipView", "materialText", materialNum);
            // Level 3 costs ((4*3)+1)*1500 = 19500 gold, and level 0 costs 1500.
            priceNum = ((ChooseItem.level + 1) * ChooseItem.level + 1) * 1500;
            // The first color is used only when gold is strictly greater than the price; equal
            // gold shows the second color.
            string priceColor = (priceNum < Singleton<UserModel>.Instance.Gold) ? "#FF7800" : "#E41401";
            UseInfo.transform.FindChild("price/priceText").GetComponent<Text>().text = string.Format("<color={0}>{1}</color>",
                priceColor, priceNum);

           // While the equipment guide flag is set, a pointer goes on UseBtn and a tip is placed
           // 100 units below a point 30 above the button; otherwise both are cleared so they don't
           // stay from an earlier state.
           if(PackageController.Instance.equip_levelup_guide)
           {
			  Vector3 pos=new Vector3(UseBtn.transform.localPosition.x,UseBtn.transform.localPosition.y+30);
			  NewHandsController.Instance.SetPointByGO(UseBtn.gameObject,true,transform);
              Vector3 diapos = new Vector3(pos.x,pos.y - 100);
              NewHandsController.Instance.SetTipsDialog(transform, "强化+5之前的成功率非常高！", diapos);
		   }
		   else
		   {
		      NewHandsController.Instance.DestoryPoint();
			  NewHandsController.Instance.DestoryTips();
		   }
        }

         

        /// <summary>
        /// 点击强化按钮
        /// </summary>
        void ClickStrengBtn(GameObject o)
        {

            // Clicks are ignored while the forge effect is still playing.
            if (ForgeController.Instance.isShowEffect == true) return;

            // Compared against the price stored at setup; gold equal to the price passes.
            if (Singleton<UserModel>.Instance.Gold < priceNum)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowAffirmDialog("主宰，咱钱不够了，去点石成金吧！",
                    "金币不足", () =>
                    {
                        ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                    }, null);
                return;
            }

            // The shortfall goes to the buy dialog, so needing 12 gems with 5 owned offers 7.
            if (Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.StrengGem) < materialNum)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowAttrBuyItemDialog(ItemIdEnum.StrengGem, materialNum - Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.StrengGem), null);
                return;
            }

            // Both costs are covered, so the forge controller takes over.
            ForgeController.Instance.OnBtnClick();
        }

        #endregion

        #region 进阶相关函数

        /// <summary>
        /// 进阶初始化
        /// </summary>
        public void SetAdvanceInfo(PackageInfoVO Item)
        {
            ChooseItem = Item;
            // The advance table row for this item gives next_id, chance, item_id, item_num and
            // cop_num, which the rest of advance mode uses.
            itemAd = Singleton<StaticHttpData>.Instance.GetAdvance(ChooseItem.itemId);
            // The preview entry has the next tier's id and keeps the current plus level, so the
            // after icon shows the same plus.
            PackageInfoVO toItem = new PackageInfoVO();
            toItem.itemId = itemAd.next_id;
            toItem.level = ChooseItem.level;
            //更改文字提示
            ChangeInfo.transform.FindChild("plusNum/TextBefore").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "level");
            ChangeInfo.transform.FindChild("plusNum/TextAfter").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "level");
            ChangeInfo.transform.FindChild("BattleNum/TextBefore").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "fighting");
            ChangeInfo.transform.FindChild("BattleNum/TextAfter").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "fighting");
            UseInfo.transform.FindChild("probability").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "advanced_probability");
            UseInfo.transform.FindChild("material").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "consumable_material");
            UseInfo.transform.FindChild("price").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "consumable_coin");
            //设置头像信息
            TopView.transform.FindChild("AdvanceItem").gameObject.SetActive(true);
            SetIconInfo(TopView.transform.FindChild("AdvanceItem/TopItemBefore").gameObject, ChooseItem);
            SetIconInfo(TopView.transform.FindChild("AdvanceItem/TopItemAfter").gameObject, toItem);
            //设置按钮
            UseBtn.transform.FindChild("advance").gameObject.SetActive(true);
            // The stat and cost texts are filled after the icons; this overload builds its own
            // preview entry from itemAd.
            SetAdvanceInfo();
            EventTriggerListener.Get(UseBtn.gameObject).onClick = ClickAdvanceBtn;
            // Advance mode clears the guide pointer that strengthen mode placed.
            if (PackageController.Instance.equip_levelup_guide)
            {
                NewHandsController.Instance.DestoryPoint();
            }
        }

        /// <summary>
        /// 装备进阶属性更改
        /// </summary>
        void SetAdvanceInfo() 
        {
            // The preview entry is rebuilt here because this overload doesn't receive the one from
            // the caller.
            PackageInfoVO toItem = new PackageInfoVO();
            toItem.itemId = itemAd.next_id;
            toItem.level = ChooseItem.level;
            EquipmentVO eqFrom = new EquipmentVO(ChooseItem);
            EquipmentVO eqTo = new EquipmentVO(toItem);
            // Here LV compares tiers (ItemVO.level), not plus levels.
            ChangeInfo.transform.FindChild("plusNum/plusBefore").GetComponent<Text>().text = string.Format("LV.{0}", ChooseItem.ItemVO.level);
            ChangeInfo.transform.FindChild("plusNum/plusAfter").GetComponent<Text>().text = string.Format("LV.{0}", toItem.ItemVO.level);
            ChangeInfo.transform.FindChild("BattleNum/battleBefore").GetComponent<Text>().text = eqFrom.Power.ToString();
            ChangeInfo.transform.FindChild("BattleNum/battleAfter").GetComponent<Text>().text = eqTo.Power.ToString();

            // Unlike strengthening, the chance comes straight from the advance table.
            int chance = itemAd.chance;
            UseInfo.transform.FindChild("probability/probabilityText").GetComponent<Text>().text = chance + "%";
            //消耗的原料
            
            materialNum = itemAd.item_num;
            // The material name is looked up by item_id, and the count follows it in white.
            UseInfo.transform.FindChild("material/materialText").GetComponent<Text>().text = Singleton<StaticHttpData>.Instance.GetItem(itemAd.item_id).name+"<color=white>×" + materialNum + "</color>"; ;
            
            // Stored for ClickAdvanceBtn; the price color follows the same strict comparison as in
            // strengthen mode.
            priceNum = itemAd.cop_num;
            //判断钱是否够
            string priceColor = (priceNum < Singleton<UserModel>.Instance.Gold)?"#FF7800":"#E41401";
            Debug.Log(Singleton<UserModel>.Instance.Gold);
            UseInfo.transform.FindChild("price/priceText").GetComponent<Text>().text =
                string.Format("<color={0}>{1}</color>", priceColor, priceNum);
        }


        /// <summary>
        /// 点击进阶按钮
        /// </summary>
        void ClickAdvanceBtn(GameObject o)
        {
            
            if (ForgeController.Instance.isShowEffect == true) return;

            // The user must be at least ten levels above the item's tier; a tier 20 item needs
            // user level 30, and the message shows that number.
            if (Singleton<UserModel>.Instance.Level < ChooseItem.ItemVO.level+10)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog("\uF06E\t主宰！装备已经强化满级了！\n到达"+(ChooseItem.ItemVO.level+10)+"级后装备可以进阶！\n继续提升强化上限！");
                return;
            }
            if (Singleton<UserModel>.Instance.Gold < priceNum)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowAffirmDialog("主宰，咱钱不够了，去点石成金吧！",
                    "金币不足", () =>
                    {
                        ShopController.Instance.InitShop(ShopController.ShopType.Shop,
                            ShopController.SubNormalShopType.BuyGold);
                    }, null);
                return;
            }

            // The material to count is the one the advance table names, not the strengthen gem.
            int num = Singleton<PackageModel>.Instance.GetItemNumById(itemAd.item_id);
            if (num < materialNum)
            {
                AudioManager.Instance.PlayError();
                // Only the missing amount is offered for purchase.
                DialogSystem.Instance.ShowAttrBuyItemDialog(itemAd.item_id, materialNum-num, null);
                return;
            }
            // Every check has passed, so the forge controller carries out the advance.
            ForgeController.Instance.OnBtnClick();
        }

        /// <summary>
        /// Returns true only when the entry's id matches the advance material from itemAd.
        /// </summary>
        bool isAdvanceMarterial(PackageInfoVO info)
        {
            if (info.itemId != itemAd.item_id)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
