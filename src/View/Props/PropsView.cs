/*
 * Shows a tooltip dialog for one package item. Init picks either the item panel or the weapon
 * panel from the item's type and fills in its texts, icons, quality frame and expiry state.
 * SetButton then activates one button group and sends its clicks to a handler supplied by the
 * caller. Both panels and SetButton read the _ItemInfo field that Init sets, so Init must run
 * first. Awake fills the fixed labels and button caption sprites once per instance, and every
 * hooked button closes the dialog after the handler runs.
 */
using UnityEngine;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Framework.Log;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;

namespace Galletor.Hunter.View.Props
{

    /// <summary>
    /// 道具界面
    /// </summary>
    [RequirePrefab("GUI/Props/PropsView")]
    public class PropsView : DialogBase
    {
        /// <summary>
        /// The item being shown. Only Init sets it, and every panel method, SetDesc and SetButton
        /// dereference it directly, so Init must be called with a non-null item before any of them.
        /// </summary>
        private PackageInfoVO _ItemInfo;
        /// <summary>
        /// The caller's click handler, stored by SetButton and called by ClickBtns with the clicked
        /// button's GameObject. A later SetButton call replaces it.
        /// </summary>
        private Action<GameObject> callback;
        private int _cdTime;
        private long _serverTime;

        /// <summary>
        /// Career labels, indexed by the number parsed from ItemVO.career_type. Indexes 0 to 4
        /// follow the career_type_0 to career_type_4 text keys. The texts are fetched once, when
        /// the class is first initialized, so the array keeps whatever language was active at that
        /// moment.
        /// </summary>
        public static string[] career_type = new string[] {
            Singleton<LanguageSystem>.Instance.getText("PropsView","career_type_0"),//"通用",
            Singleton<LanguageSystem>.Instance.getText("PropsView","career_type_1"),//"坦克",
            Singleton<LanguageSystem>.Instance.getText("PropsView","career_type_2"),//"战士",
            Singleton<LanguageSystem>.Instance.getText("PropsView","career_type_3"),//"法师",
            Singleton<LanguageSystem>.Instance.getText("PropsView","career_type_4")//"刺客",
        };
        /// <summary>
        /// Sub-type labels, read as SubType[type][sub_type]. Row 0 only fills type 0, so the item
        /// type number can index the rows directly. Rows 1, 2, 4 and 5 start with an empty string,
        /// so their sub_type numbering begins at 1, while row 3 has a real label at index 0. For
        /// example, type 4 with sub_type 2 reads the SubType_4_2 text. As with career_type, these
        /// texts are fixed when the class is initialized.
        /// </summary>
        public static string[][] SubType = new string[][] {
        new string[] {string.Empty},//公用装备
        new string[] {string.Empty,
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_1_1"),//"钥匙",
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_1_2"),//Buff药水
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_1_3"),//"药水",
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_1_4"),//换装卡
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_1_5") },//礼包
	new string[] {string.Empty,
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_1"),//"头盔",
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_2"),//"衣服",
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_3"),//"钻石",
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_4"),//"坦克",
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_5"),//"战士",
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_6"),//"法师",
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_7"),//"刺客",
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_8"),//控制
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_9"),//治疗
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_2_10") },//狙击
	new string[] { Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_3_0"),//战魂材料
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_3_1"),//开锁资源
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_3_2"),//经验资源
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_3_3") },//体力资源
	new string[] {string.Empty, Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_4_1"),//宝石
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_4_2") },//印章
	new string[] {string.Empty, Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_5_1"),//战魂
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_5_2"),//武器
            Singleton<LanguageSystem>.Instance.getText("PropsView","SubType_5_3") },//领奖凭证
	};



        /// <summary>
        /// 设置道具信息
        /// </summary>
        public void Init(PackageInfoVO item)
        {
            //Type=1	//道具
            //type=2	//武器
            //type=3	//材料
            //type=4	//宝石
            //type=5	//战魂
            if (item == null)
            {
                // A null item leaves the view as it was: no panel is activated and _ItemInfo keeps
                // its previous value.
                return;
            }

            this._ItemInfo = item;
            // Dispatches on the raw type number. Consume, Material and Gem go to the item panel,
            // while Equipment and GodHead go to the weapon panel.
            switch (this._ItemInfo.ItemVO.type)
            {
                case (int)ItemType.Consume:
                    this.InitItemView();
                    break;
                case (int)ItemType.Equipment:
                    this.InitWeaponView();
                    break;
                case (int)ItemType.Material:
                    this.InitItemView();
                    break;
                case (int)ItemType.Gem:
                    this.InitItemView();
                    break;
                case (int)ItemType.GodHead://战魂类型数据与2一致
                    this.InitWeaponView();
                    break;
                default:
                    // An unrecognised type only logs its number. Neither tooltip panel is
                    // activated, so the dialog shows no item content.
                    MLogger.Log(this._ItemInfo.ItemVO.type);
                    break;
            }

        }

        /// <summary>
        /// 物品界面
        /// </summary>
        private void InitItemView()
        {
            // Activates the item panel. Only one of the two panel methods runs per Init call, so
            // the weapon panel keeps its prefab state.
            this.transform.FindChild("ItemTips").gameObject.SetActive(true);
            this.transform.FindChild("ItemTips/TopName/name").GetComponent<Text>().text = this._ItemInfo.ItemVO.name;
            Image icon = this.transform.FindChild("ItemTips/TopInfo/ItemBack/Image").GetComponent<Image>();
            // An icon value of "0" falls back to the generic item_1 sprite. Any other value is
            // used as a file name under the icon resources folder.
            if (_ItemInfo.ItemVO.icon == "0")//兼容数据
            {
                icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                icon.overrideSprite = Resources.Load("icon/" + this._ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            // The frame object carries the UV effect. An existing component is reused after
            // DestoryEffect is called on it; otherwise a new one is added. This way a repeated
            // Init does not stack components.
            UIUVEffectItem effect = this.transform.FindChild("ItemTips/TopInfo/ItemBack").GetComponent<UIUVEffectItem>();
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            else
            {
                effect = this.transform.FindChild("ItemTips/TopInfo/ItemBack").gameObject.AddComponent<UIUVEffectItem>();
            }

            // Picks the frame sprite by quality. Only Rare and Legend configure the effect. A
            // quality with no matching case keeps the prefab frame and leaves the effect
            // unconfigured.
            switch (this._ItemInfo.ItemVO.quality)
            {
                case 0://白色
                    this.transform.FindChild("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Normal://绿色
                    this.transform.FindChild("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good://蓝色
                    this.transform.FindChild("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare://紫色
                    this.transform.FindChild("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    //特效
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend://金色
                    this.transform.FindChild("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    //特效
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }
            // Type label from the SubType table. For example, type 3 with sub_type 1 shows the
            // SubType_3_1 text.
            this.transform.FindChild("ItemTips/TopInfo/ItemType").GetComponent<Text>().text = SubType[this._ItemInfo.ItemVO.type][this._ItemInfo.ItemVO.sub_type];
            // Stack count of this package entry, which is separate from the static item definition
            // in ItemVO.
            this.transform.FindChild("ItemTips/TopInfo/ItemNum").GetComponent<Text>().text = this._ItemInfo.num.ToString();
            switch (this._ItemInfo.ItemVO.type)
            {
                case (int)ItemType.Consume://道具
                    this.transform.FindChild("ItemTips/ButtomInfo/UseItem").gameObject.SetActive(true);
                    // The required level is drawn green when the user's level is at least
                    // ItemVO.level and red otherwise. For example, user level 10 against a
                    // requirement of 12 gives red.
                    Color color = (Singleton<UserModel>.Instance.Level >= _ItemInfo.ItemVO.level) ? (Color.green) : (Color.red);
                    this.transform.FindChild("ItemTips/ButtomInfo/UseItem/NeedLevelNum").GetComponent<Text>().text = _ItemInfo.ItemVO.level.ToString();
                    this.transform.FindChild("ItemTips/ButtomInfo/UseItem/NeedLevelNum").GetComponent<Text>().color = color;
                    this.transform.FindChild("ItemTips/ButtomInfo/UseItem/InfoDetail").GetComponent<Text>().text = this._ItemInfo.ItemVO.desc;
                    // Consumables place their expiry line inside the UseItem block. Materials and
                    // gems use the LimitText directly under ButtomInfo. Both paths start with
                    // ItemTips, which is what SetDesc checks.
                    SetDesc("ItemTips/ButtomInfo/UseItem/LimitText");
                    break;
                case (int)ItemType.Material://材料界面
                case (int)ItemType.Gem://宝石
                    // Materials and gems show only a description and an expiry line, with no level
                    // requirement.
                    this.transform.FindChild("ItemTips/ButtomInfo/InfoDetail").gameObject.SetActive(true);
                    this.transform.FindChild("ItemTips/ButtomInfo/InfoDetail").GetComponent<Text>().text = this._ItemInfo.ItemVO.desc;
                    SetDesc("ItemTips/ButtomInfo/LimitText");
                    break;
            }
            //判断背包是否有限时道具
            if (_ItemInfo.et > 0)
            {
                // The Limit badge appears for any time-limited entry, whether or not it has
                // already expired. SetDesc separately applies the expired look.
                this.transform.FindChild("ItemTips/TopInfo/ItemBack/Limit").gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// 武器界面
        /// </summary>
        private void InitWeaponView()
        {

            // Weapon panel, shared by Equipment and GodHead items.
            this.transform.FindChild("WeaponTips").gameObject.SetActive(true);
            // The EquipmentVO built from the package entry supplies the combat power and the item
            // id used below to fetch the static equipment record.
            EquipmentVO Equip = new EquipmentVO(_ItemInfo);
            this.transform.FindChild("WeaponTips/TopName/name").GetComponent<Text>().text = this._ItemInfo.ItemVO.name;
            Image icon = this.transform.FindChild("WeaponTips/TopInfo/WeaponBack/Image").GetComponent<Image>();
            if (_ItemInfo.ItemVO.icon == "0")//兼容数据
            {
                icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                icon.overrideSprite = Resources.Load("icon/" + this._ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            // Same effect reuse as the item panel, so repeated calls do not add a second
            // component.
            UIUVEffectItem effect = this.transform.FindChild("WeaponTips/TopInfo/WeaponBack").GetComponent<UIUVEffectItem>();
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            else
            {
                effect = this.transform.FindChild("WeaponTips/TopInfo/WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }
            // Same quality-to-frame mapping as the item panel. The quality also decides how many
            // inlay slots are opened further down.
            int index = this._ItemInfo.ItemVO.quality;
            switch (index)
            {
                case 0://白色
                    this.transform.FindChild("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Normal://绿色
                    this.transform.FindChild("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good://蓝色
                    this.transform.FindChild("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare://紫色
                    this.transform.FindChild("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    //特效
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend://金色
                    this.transform.FindChild("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    //特效
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }

            Text level = this.transform.FindChild("WeaponTips/TopInfo/WeaponBack/Text").GetComponent<Text>();
            // Compares the user's level with the item's required level, giving a green tone when
            // the requirement is met and a red tone when it is not.
            Color colorNum = (Singleton<UserModel>.Instance.Level >= _ItemInfo.ItemVO.level) ? (new Color(0.34f, 0.95f, 0.04f)) : new Color(0.9f, 0.08f, 0.0f);
            level.color = colorNum;
            // ItemVO.level is the required level, shown as "LV.n". _ItemInfo.level, used below, is
            // the enhancement level, shown as "+n" and as stars.
            level.text = string.Format("LV.{0}", this._ItemInfo.ItemVO.level);

            // Combat power is taken from EquipmentVO.Power rather than from this class's
            // BattleNum.
            this.transform.FindChild("WeaponTips/TopInfo/BattleNum").GetComponent<Text>().text = (Equip.Power).ToString();
            //武器类型
            this.transform.FindChild("WeaponTips/TopInfo/type").GetComponent<Text>().text = SubType[this._ItemInfo.ItemVO.type][this._ItemInfo.ItemVO.sub_type];
            //武器职业
            this.transform.FindChild("WeaponTips/TopInfo/profession").GetComponent<Text>().text = career_type[int.Parse(this._ItemInfo.ItemVO.career_type)];
            // Enhancement level of this owned copy, drawn next to the name as "+n".
            this.transform.FindChild("WeaponTips/TopName/plus").GetComponent<Text>().text = string.Format("+{0}", this._ItemInfo.level);

            Transform starLevel = this.transform.FindChild("WeaponTips/MiddleInfo/starList");
            // Sets the star sprite on one child per enhancement level, starting from the first.
            // For example, level 3 sets children 0, 1 and 2, and the remaining stars keep their
            // prefab sprite. starList needs at least as many children as the highest enhancement
            // level.
            for (var i = 0; i < _ItemInfo.level; i++)
            {
                starLevel.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load("icon/icon_star", typeof(Sprite)) as Sprite;
            }
            // Stat lines come from the static equipment record for this item id, scaled by the
            // enhancement level inside GetEquipInfo.
            this.transform.FindChild("WeaponTips/MiddleInfo/WeaponInfo").GetComponent<Text>().text = GetEquipInfo(Singleton<StaticHttpData>.Instance.GetEquip(Equip.ItemId), this._ItemInfo.level);

            //武器镶嵌

            for (int i = 0; i <= this._ItemInfo.ItemVO.quality; i++)
            {
                // Slots 0 through quality inclusive are shown, so quality 2 opens three slots.
                // Each opened slot gets the no_inset1 placeholder first, which replaces the
                // per-slot text Awake set for it.
                this.transform.FindChild("WeaponTips/InlayList").GetChild(i).gameObject.SetActive(true);
                this.transform.FindChild("WeaponTips/InlayList").GetChild(i).FindChild("EffectText").GetComponent<Text>().text =
                    Singleton<LanguageSystem>.Instance.getText("PropsView", "no_inset1");

                // gem holds one item id per slot, where 0 means the slot is empty. When the array
                // is null, every opened slot keeps its placeholder.
                if (_ItemInfo.gem != null)//存在镶嵌
                {
                    if (_ItemInfo.gem[i] != 0)//第i个位置存在镶嵌
                    {
                        // A filled slot shows the gem's icon and its description in green with the
                        // outline enabled. itvo is used directly, so each gem id must exist in the
                        // static item data.
                        ItemVO itvo = Singleton<StaticHttpData>.Instance.GetItem(_ItemInfo.gem[i]);
                        Image gemIcon = this.transform.FindChild("WeaponTips/InlayList").GetChild(i).FindChild("Image").GetComponent<Image>();
                        gemIcon.gameObject.SetActive(true);
                        gemIcon.overrideSprite = Resources.Load<Sprite>("icon/" + itvo.icon);
                        this.transform.FindChild("WeaponTips/InlayList").GetChild(i).FindChild("EffectText").GetComponent<Text>().text = string.Format("<color=#57F10B>{0}</color>", itvo.desc);
                        this.transform.FindChild("WeaponTips/InlayList").GetChild(i).FindChild("EffectText").GetComponent<Outline>().enabled = true;
                    }
                }

            }


            // Expiry text for the weapon panel. For an expired weapon, SetDesc only greys the
            // icon.
            SetDesc("WeaponTips/ButtomInfo/LimitText");
            //武器介绍
            this.transform.FindChild("WeaponTips/ButtomInfo/InfoDetail").GetComponent<Text>().text = this._ItemInfo.ItemVO.desc;

        }

        /// <summary>
        /// Fills the expiry label found at path for time-limited entries and greys the icon once
        /// the entry has expired. The path prefix decides which panel's icon is changed. Entries
        /// with et zero or below leave the label as the prefab has it.
        /// </summary>
        private void SetDesc(string path)
        {
            Text Limit = this.transform.FindChild(path).GetComponent<Text>();
            if (_ItemInfo.et > 0)
            {
                // et is compared directly with TimeManager.NowServer, so the two must be in the
                // same unit. The conversion below treats et as seconds since the Unix epoch.
                if (_ItemInfo.et > TimeManager.NowServer)
                {
                    // The epoch is moved into local time through the current time zone, so the day
                    // and time shown are local.
                    DateTime FormatServerTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                    // Appending seven zeros multiplies the seconds by 10,000,000, which is the
                    // number of 100-nanosecond ticks in one second. For example, et 90061 becomes
                    // 900610000000 ticks, a span of 1 day, 1 hour, 1 minute and 1 second.
                    long lTime = long.Parse(_ItemInfo.et + "0000000");
                    TimeSpan toNow = new TimeSpan(lTime);
                    DateTime strResult = FormatServerTime.Add(toNow);
                    // Only the day of the month, the hour and the minute are passed to the time
                    // limit text; the month and year are not shown.
                    Limit.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "time limit", strResult.Day, strResult.Hour, strResult.Minute);
                }
                else
                {
                    // Expired entries get the overdue text and the shared grey material on their
                    // icon.
                    Limit.text = Singleton<LanguageSystem>.Instance.getText("common", "limit overdue");
                    Material material = Resources.Load<Material>("Materials/Grey Material");
                    // For the item panel, the frame's Text child is also set to the overdue word
                    // and the overdue stamp is shown, so ItemBack must have a child named Text.
                    // The weapon panel only greys its icon.
                    if (path.StartsWith("ItemTips"))
                    {
                        Image ItemImage = this.transform.FindChild("ItemTips/TopInfo/ItemBack/Image").GetComponent<Image>();
                        ItemImage.material = material;
                        ItemImage.transform.parent.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "overdue");
                        this.transform.FindChild("ItemTips/TopInfo/overDueImage").gameObject.SetActive(true);
                    }
                    else if (path.StartsWith("WeaponTips"))
                    {
                        Image ItemImage = this.transform.FindChild("WeaponTips/TopInfo/WeaponBack/Image").GetComponent<Image>();
                        ItemImage.material = material;
                    }
                }
            }
        }

        #region 设置按钮
        /// <summary>
        /// 设置按钮
        /// </summary>
        public void SetButton(Action<GameObject> onclick, PropsController.PropsButton button, bool[] BtnCanUse = null, int extraNum = 0, string icon = null)
        {
            // Stored before the type checks, so a call that is rejected still replaces the earlier
            // handler.
            this.callback = onclick;
            // Each button group accepts only certain item types. EquipBuy and AttrUser need
            // Equipment, and Package takes Equipment or GodHead. material takes type 3 or 4,
            // useItem needs type 1, and ItemBuy takes 1, 3 or 4. On a mismatch the method logs and
            // returns without activating anything.
            switch (button)
            {
                case PropsController.PropsButton.EquipBuy:
                    if (_ItemInfo.ItemVO.type != (int)ItemType.Equipment)
                    {
                        MLogger.Log("Type!=2");
                        return;
                    }
                    GameObject EquipBuy = this.transform.FindChild("WeaponTips/btns/Buy").gameObject;
                    SetPropBtns(EquipBuy, BtnCanUse);
                    // A buy group needs both a non-zero price in extraNum and an icon path.
                    // Without them, the price area keeps its prefab content and only a log line is
                    // written.
                    if (extraNum == 0 || icon == null)
                    {
                        MLogger.Log("未设置价格！");
                    }
                    else
                    {
                        SetPrice(EquipBuy, extraNum, icon);
                    }

                    break;
                case PropsController.PropsButton.Package:
                    if (_ItemInfo.ItemVO.type != (int)ItemType.Equipment && _ItemInfo.ItemVO.type != (int)ItemType.GodHead)
                    {
                        MLogger.Log("Type!=2");
                        return;
                    }
                    GameObject pack = this.transform.FindChild("WeaponTips/btns/Package").gameObject;
                    SetPropBtns(pack, BtnCanUse);
                    break;
                case PropsController.PropsButton.AttrUser:
                    if (_ItemInfo.ItemVO.type != (int)ItemType.Equipment)
                    {
                        MLogger.Log("Type!=2");
                        return;
                    }
                    GameObject attr = this.transform.FindChild("WeaponTips/btns/AttrUser").gameObject;
                    SetPropBtns(attr, BtnCanUse);
                    // For AttrUser, extraNum picks one child button to highlight with an animated
                    // effect. 0 means none, and indexes past the last child are ignored. For
                    // example, extraNum 2 highlights the third child, which must carry a
                    // UIUVEffectItem.
                    if (extraNum != 0 && extraNum < attr.transform.childCount)
                    {
                        UIUVEffectItem uuvei = attr.transform.GetChild(extraNum).GetComponent<UIUVEffectItem>();

                        Texture2D tex2D = Resources.Load<Texture2D>("VFX/Textures/u_bt_7");
                        uuvei.SetConfig(tex2D, 4, 4, new Vector3(2, 2, 2), 16, 15, true, false);
                        uuvei.Show();
                    }
                    break;
                case PropsController.PropsButton.material:
                    if (_ItemInfo.ItemVO.type != 3 && _ItemInfo.ItemVO.type != 4)
                    {
                        MLogger.Log("Type!=3&&Type!=4");
                        return;
                    }
                    GameObject material = this.transform.FindChild("ItemTips/btns/material").gameObject;
                    SetPropBtns(material, BtnCanUse);
                    break;
                case PropsController.PropsButton.useItem:
                    if (_ItemInfo.ItemVO.type != 1)
                    {
                        MLogger.Log("Type!=1");
                        return;
                    }
                    GameObject useItem = this.transform.FindChild("ItemTips/btns/useItem").gameObject;
                    SetPropBtns(useItem, BtnCanUse);
                    break;
                case PropsController.PropsButton.ItemBuy:
                    if (_ItemInfo.ItemVO.type != 1 && _ItemInfo.ItemVO.type != 3 && _ItemInfo.ItemVO.type != 4)
                    {
                        MLogger.Log("Type!=1&&Type!=3");
                        return;
                    }
                    GameObject pItemBuy = this.transform.FindChild("ItemTips/btns/Buy").gameObject;
                    SetPropBtns(pItemBuy, BtnCanUse);
                    if (extraNum == 0 || icon == null)
                    {
                        MLogger.Log("未设置价格！");
                    }
                    else
                    {
                        SetPrice(pItemBuy, extraNum, icon);
                    }
                    break;
            };
        }

        /// <summary>
        /// BtnCanUse[t] sets whether child t is interactable, so the array order must match the
        /// group's child order and its length must not exceed the child count. A disabled button
        /// and its Image child both get the grey material. A null array leaves every button as the
        /// prefab has it.
        /// </summary>
        private void SetPropBtns(GameObject GO, bool[] BtnCanUse)
        {
            GO.SetActive(true);
            if (BtnCanUse != null)
            {
                for (int t = 0; t < BtnCanUse.Length; t++)
                {
                    GO.transform.GetChild(t).GetComponent<Button>().interactable = BtnCanUse[t];
                    if (BtnCanUse[t] == false)
                    {
                        Material material = Resources.Load<Material>("Materials/Grey Material");
                        GO.transform.GetChild(t).GetComponent<Image>().material = material;
                        GO.transform.GetChild(t).FindChild("Image").GetComponent<Image>().material = material;
                    }
                }
            }
            // Clicks are hooked only after interactability is set, because AddButtonEvent skips
            // buttons that are not interactable.
            AddButtonEvent(GO.gameObject);
        }

        /// <summary>
        /// icon is used as a full Resources path, unlike item icons, which get an icon/ prefix.
        /// </summary>
        private void SetPrice(GameObject GO, int price, string icon)
        {
            GO.transform.FindChild("price").GetComponent<Image>().overrideSprite = Resources.Load(icon, typeof(Sprite)) as Sprite;//帐号钻石icon
            GO.transform.FindChild("price/Price_Text").GetComponent<Text>().text = price.ToString();//花费
        }


        private void AddButtonEvent(GameObject parent)
        {
            // Inactive children are included, so buttons hidden in the prefab still receive the
            // handler.
            Button[] btns = parent.transform.GetComponentsInChildren<Button>(true);
            foreach (Button btn in btns)
            {
                if (btn.interactable)
                {
                    // onClick is assigned rather than added to, so a button found by both searches
                    // still ends up with one handler.
                    EventTriggerListener.Get(btn.gameObject).onClick = ClickBtns;
                }
            }
            btns = parent.transform.GetComponents<Button>();
            foreach (Button btn in btns)
            {
                if (btn.interactable)
                {
                    EventTriggerListener.Get(btn.gameObject).onClick = ClickBtns;
                }
            }
        }
        /// <summary>
        /// Every hooked button closes the dialog after the callback, even when no callback was set.
        /// The callback tells buttons apart by the GameObject it receives.
        /// </summary>
        public void ClickBtns(GameObject o)
        {
            if (callback != null)
            {
                callback(o);
            }
            close();
        }

        #endregion 设置按钮


        #region 计算战力
        /// <summary>
        /// 计算设备战斗力 
        /// </summary>
        public int BattleNum(EquipVO info, int level)
        {
            // Each stat grows by ten percent of its base per enhancement level, except attack,
            // which grows by twenty percent; the bonus is truncated to an int. Power is a weighted
            // sum: hp and mp count once, attack and armor five times, hit and dodge twenty times,
            // and crit and uncrit twenty-five times. For example, hp 100 and attack 50 at level 3
            // give 130 plus 80 times 5, which is 530.
            int equipArmorHp = info.hp + (int)(info.hp * level * 0.1);//生命
            int equipArmorEnergy = info.mp + (int)(info.mp * level * 0.1);//能量
            int equipArmorAttack = info.attack + (int)(info.attack * level * 0.2);//攻击
            int equipArmorDefense = info.armor + (int)(info.armor * level * 0.1);//防御
            int equipArmorHit = info.hit + (int)(info.hit * level * 0.1);//命中
            int equipArmorDodge = info.dodge + (int)(info.dodge * level * 0.1);//闪避
            int equipArmorCrit = info.crit + (int)(info.crit * level * 0.1);//暴击
            int equipArmorUncrit = info.uncrit + (int)(info.uncrit * level * 0.1);//抗暴击
            return equipArmorHp + equipArmorEnergy + equipArmorAttack * 5 + equipArmorDefense * 5 + equipArmorHit * 20 + equipArmorDodge * 20 + equipArmorCrit * 25 + equipArmorUncrit * 25;
        }
        #endregion

        #region 设置装备属性
        /// <summary>
        /// Builds one tab-separated entry per stat above zero, showing the upgraded total followed
        /// by the level bonus in green brackets. It uses the same growth rates as BattleNum. For
        /// example, hp 100 at level 3 gives the hp label, then +130, then (+30). Stats at zero or
        /// below are left out, and an equipment with none of them yields an empty string.
        /// </summary>
        private string GetEquipInfo(EquipVO info, int level)
        {
            string equip = string.Empty;
            if (info.hp > 0)
            {
                int hp = (int)(info.hp * level * 0.1);
                equip += Singleton<LanguageSystem>.Instance.getText("common", "hp") + " +" + (info.hp + hp) + string.Format("<color=#57F10B> （+{0}）</color>", hp) + "\t";
            }
            if (info.mp > 0)
            {
                int mp = (int)(info.mp * level * 0.1);
                equip += Singleton<LanguageSystem>.Instance.getText("common", "mp") + " +" + (info.mp + mp) + string.Format("<color=#57F10B> （+{0}）</color>", mp) + "\t";
            }
            if (info.attack > 0)
            {
                int attack = (int)(info.attack * level * 0.2);
                equip += Singleton<LanguageSystem>.Instance.getText("common", "attack") + " +" + (info.attack + attack) + string.Format("<color=#57F10B> （+{0}）</color>", attack) + "\t";
            }
            if (info.armor > 0)
            {
                int armor = (int)(info.armor * level * 0.1);
                equip += Singleton<LanguageSystem>.Instance.getText("common", "armor") + " +" + (info.armor + armor) + string.Format("<color=#57F10B> （+{0}）</color>", armor) + "\t";
            }
            if (info.hit > 0)
            {
                int hit = (int)(info.hit * level * 0.1);
                equip += Singleton<LanguageSystem>.Instance.getText("common", "hit") + " +" + (info.hit + hit) + string.Format("<color=#57F10B> （+{0}）</color>", hit) + "\t";
            }
            if (info.dodge > 0)
            {
                int dodge = (int)(info.dodge * level * 0.1);
                equip += Singleton<LanguageSystem>.Instance.getText("common", "dodge") + " +" + (info.dodge + dodge) + string.Format("<color=#57F10B> （+{0}）</color>", dodge) + "\t";
            }
            if (info.crit > 0)
            {
                int crit = (int)(info.crit * level * 0.1);
                equip += Singleton<LanguageSystem>.Instance.getText("common", "crit") + " +" + (info.crit + crit) + string.Format("<color=#57F10B> （+{0}）</color>", crit) + "\t";
            }
            if (info.uncrit > 0)
            {
                int uncrit = (int)(info.uncrit * level * 0.1);
                equip += Singleton<LanguageSystem>.Instance.getText("common", "uncrit") + " +" + (info.uncrit + uncrit) + string.Format("<color=#57F10B> （+{0}）</color>", uncrit) + "\t";
            }
            //去除最后一个制表符
            if (equip.Length > 0)
            {
                // Removes the single tab left after the last stat entry.
                equip = equip.Substring(0, equip.Length - 1);
            }

            return equip;
        }
        #endregion 设置装备属性

        /// <summary>
        /// Fills the labels and caption sprites that do not depend on the item, once per instance,
        /// so Init and SetButton only need to handle item data.
        /// </summary>
        protected override void Awake()
        {
            // Set before base.Awake, so the base setup already sees that clicking the mask closes
            // the dialog.
            this.isClickMaskClose = true;
            base.Awake();
            CachedTransform.FindChild("WeaponTips/TopInfo/Battle").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("PropsView", "battleNum");

            // Gives inlay0 to inlay4 their own placeholder keys, no_inset1 to no_inset5; for
            // example, inlay2 gets no_inset3. InitWeaponView later overwrites every opened slot
            // with no_inset1.
            for (int i = 0; i < 5; i++)
            {
                CachedTransform.FindChild("WeaponTips/InlayList/inlay" + i + "/EffectText").GetComponent<Text>().text =
                    Singleton<LanguageSystem>.Instance.getText("PropsView", "no_inset" + (i + 1));
            }
            CachedTransform.FindChild("ItemTips/TopInfo/ItemNumText").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("PropsView", "itemNum");
            CachedTransform.FindChild("ItemTips/ButtomInfo/UseItem/NeedLevel").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("PropsView", "needLv");
            //以下是设置上文字图片
            String TxtPath = ResourceManager.GetPath(false,true,"Package/zi_xianshi");
            // Each caption path comes from ResourceManager.GetPath with the same flag pair, is
            // loaded from Resources and is set as the base sprite. The item-dependent images
            // elsewhere use overrideSprite instead.
            CachedTransform.Find("ItemTips/TopInfo/ItemBack/Limit/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Props/icon_yiguoqi");
            CachedTransform.Find("ItemTips/TopInfo/overDueImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false,true,"Props/zi-shiyong");
            CachedTransform.Find("ItemTips/btns/useItem/use_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-guanbi-blue");
            CachedTransform.Find("ItemTips/btns/material/close_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Props/zi-chushou-blue");
            CachedTransform.Find("WeaponTips/btns/Package/sell_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Props/zi-xiexia");
            CachedTransform.Find("WeaponTips/btns/AttrUser/disboard_Btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Props/zi-genghuan");
            CachedTransform.Find("WeaponTips/btns/AttrUser/change_Btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Props/zi-duanzhao");
            CachedTransform.Find("WeaponTips/btns/AttrUser/forge_Btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhuangbei-red");
            CachedTransform.Find("WeaponTips/btns/Package/equip_Btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
            CachedTransform.Find("WeaponTips/btns/Buy/buy_Btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Props/zi-chushou-blue");
            CachedTransform.Find("ItemTips/btns/useItem/sell_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Props/zi-chushou-red");
            CachedTransform.Find("ItemTips/btns/material/sell_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
            TxtPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
            CachedTransform.Find("ItemTips/btns/Buy/buy_Btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(TxtPath);
        }

        /// <summary>
        /// Creates a new PropsView through MonoView and shows it at once. The caller then uses
        /// request.View to call Init and then SetButton.
        /// </summary>
        public MonoView.CreateViewRequest<PropsView> Create()
        {
            var request = MonoView.Create<PropsView>();
            request.View.Show();
            return request;
        }
    }
}
