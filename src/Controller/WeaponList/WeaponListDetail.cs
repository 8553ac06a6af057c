/*
 * Fills one entry of the equipment picker from a PackageInfoVO. SetWeapon loads the icon and
 * quality frame sprites from Resources, adds or resets a UV effect for the two top qualities, then
 * writes the level, strengthening marker, name and battle number. It also shows either the
 * equipped marker or the choose marker. ShowRecommendIcon compares this entry's score with another
 * item's and relies on SetWeapon having stored WeaponInfo first, and BattleNum is the static
 * scoring formula both use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.Controller.WeaponList
{
    public class WeaponListDetail : MonoBehaviour
    {
        /// <summary>
        /// Item shown by this entry; SetWeapon sets it and the list's click handler reads it to
        /// report the choice.
        /// </summary>
        public PackageInfoVO WeaponInfo;
        /// <summary>
        /// Equipment slot of the item when the entry comes from the user's worn gear; the list sets
        /// it after SetWeapon and passes it to its two-argument callback.
        /// </summary>
        public EquipmentPart type;

        public void SetWeapon(PackageInfoVO info, bool isEquip)
        {
            WeaponInfo = info;
            Image EquipIcon = transform.FindChild("WeaponBack/Image").GetComponent<Image>();

            //与服务器数据对应
            if (WeaponInfo.ItemVO.icon == "0")
            {
                //默认icon
                EquipIcon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                EquipIcon.overrideSprite = Resources.Load("icon/" + WeaponInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }

            // A UIUVEffectItem already on the frame has its effect destroyed so a refilled entry
            // does not keep the previous item's effect; otherwise one is added, so the frame never
            // carries two.
            UIUVEffectItem UIQualityEffect = transform.FindChild("WeaponBack").GetComponent<UIUVEffectItem>();

            if (UIQualityEffect != null)
            {
                UIQualityEffect.DestoryEffect();
            }
            else
            {
                UIQualityEffect = transform.FindChild("WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }

            // Picks the frame sprite by quality; only Rare and Legend also configure an animated
            // effect, and a quality outside these cases leaves the frame sprite as it was.
            switch (WeaponInfo.ItemVO.quality)
            {
                case 0:
                    transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Normal:
                    transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Good:
                    transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case ItemQuality.Rare:
                    transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    UIQualityEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case ItemQuality.Legend:
                    transform.FindChild("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    UIQualityEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }

            Text Lv = transform.FindChild("WeaponBack/Text").GetComponent<Text>();
            // LV shows the item's own ItemVO.level, while the marker and the name suffix below use
            // the strengthening level on the package entry.
            Lv.text = string.Format("LV.{0}", WeaponInfo.ItemVO.level);

            // Levels 1 to 9 show a +N text, 10 and above show the diamond marker instead, and 0
            // shows neither; nothing here hides a marker that an earlier call showed.
            if (WeaponInfo.level < 10 && WeaponInfo.level > 0)
            {
                transform.FindChild("WeaponBack/Streng").gameObject.SetActive(true);
                transform.FindChild("WeaponBack/Streng").GetComponent<Text>().text = string.Format("+{0}", WeaponInfo.level);
            }
            else if (WeaponInfo.level >= 10)
            {
                transform.FindChild("WeaponBack/Diamond").gameObject.SetActive(true);
            }
            transform.FindChild("WeaponName").GetComponent<Text>().text = WeaponInfo.ItemVO.name + " +" + WeaponInfo.level;

            // Only Equipment and GodHead items are looked up as equipment and scored; any other
            // type shows 0.
            if (WeaponInfo.ItemVO.type == (int)ItemType.Equipment || WeaponInfo.ItemVO.type == (int)ItemType.GodHead)
            {
                EquipVO equip = Singleton<StaticHttpData>.Instance.GetEquip(WeaponInfo.itemId);
                Text battleNumText = transform.FindChild("Battle/BattleNum").GetComponent<Text>();
                int battleNum = BattleNum(equip, WeaponInfo.level);
                battleNumText.text = battleNum.ToString();
            }
            else
            {
                transform.FindChild("Battle/BattleNum").GetComponent<Text>().text = "0";
            }

            // isEquip selects which of the two markers on the choose button appears.
            if (isEquip)
            {
                transform.FindChild("chooseBtn/equipIcon").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("chooseBtn/ChooseIcon").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the recommend icon when this entry outscores equipNow; with an equal or lower
        /// score nothing changes, so an icon shown earlier stays visible.
        /// </summary>
        public void ShowRecommendIcon(PackageInfoVO equipNow)
        {
            int nowNum = BattleNum(Singleton<StaticHttpData>.Instance.GetEquip(equipNow.itemId), equipNow.level);
            EquipVO info = Singleton<StaticHttpData>.Instance.GetEquip(WeaponInfo.itemId);
            if (BattleNum(info, WeaponInfo.level) > nowNum)
            {
                transform.FindChild("RecommendIcon").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Scores an item at a strengthening level: attack grows 20% per level and every other stat
        /// 10%, with the bonus truncated to int, then the stats are weighted 1, 5, 20 or 25.
        /// Example: hp 15 at level 3 gives 15 + (int)4.5 = 19; attack 50 at level 3 gives 50 + 30 =
        /// 80, which adds 400.
        /// </summary>
        public static int BattleNum(EquipVO info, int level)
        {
            int hp = info.hp + (int)(info.hp * level * 0.1);
            int mp = info.mp + (int)(info.mp * level * 0.1);
            int atk = info.attack + (int)(info.attack * level * 0.2);
            int def = info.armor + (int)(info.armor * level * 0.1);
            int hit = info.hit + (int)(info.hit * level * 0.1);
            int dodge = info.dodge + (int)(info.dodge * level * 0.1);
            int crit = info.crit + (int)(info.crit * level * 0.1);
            int uncrit = info.uncrit + (int)(info.uncrit * level * 0.1);
            return hp + mp + (atk * 5) + (def * 5) + (hit * 20) + (dodge * 20) + (crit * 25) + (uncrit * 25);
        }
    }
}
