/*
 * A list row that shows one equipment item and reports clicks to its parents. SetData stores the
 * list type and the item, then calls UpdateView, which fills in the required level, the name with
 * its enhancement suffix, power, quality frame, icon and the badge for the enhancement level.
 * Awake must run before SetData, because it caches the two child icons of the select button that
 * UpdateView switches on and off. SetCommend turns on the recommend marker only on the row whose
 * item matches. A click sends "OnItemSelect" with the current item to the components above this
 * object through SendMessageUpwards.
 */
using Galletor.Hunter.Config;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.View.Package;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Equipment
{
    public class EquipmentDialogItem : MonoBehaviour
    {
        //装备图标
        public Image Img_Equipment;
        //装备等级
        public Text Txt_Level;
        //装备名字
        public Text Txt_Name;
        //战斗力
        public Text Txt_Power;
        //推荐图标节点
        public GameObject Go_Recommend;
        //品质底框
        public ItemQualityFrame IQF_Frame;
        //选择按钮
        public Button Btn_Select;
        //强化等级
        public Text LevelText;
        //进阶顶级icon
        public Image LevelDiamond;

        /// <summary>
        /// Child objects of Btn_Select, found in Awake and switched by UpdateView according to the
        /// list type.
        /// </summary>
        private GameObject _equipIcon;
        private GameObject _chooseIcon;
        //装备信息
        public EquipmentVO _data;

        //装备列表类型
        private EquipmentDialogType _type;

        /// <summary>
        /// 装备信息
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        public void SetData(EquipmentDialogType type,EquipmentVO data)
        {
            _type = type;
            _data = data;
            UpdateView();
        }

        /// <summary>
        /// 是否推荐
        /// </summary>
        /// <param name="vo"></param>
        public void SetCommend(EquipmentVO vo)
        {
            // Matches on UserItemId, so a different EquipmentVO instance for the same owned item
            // still counts as a match. SetData must already have run so that _data is set.
            Go_Recommend.SetActive(vo.UserItemId == _data.UserItemId);
        }

        /// <summary>
        /// 更新显示
        /// </summary>
        public void UpdateView()
        {
            Txt_Level.text = string.Format("Lv.{0}", _data.RequireLevel);
            Txt_Name.text = _data.Name;
            // The suffix is added only above zero. For example, Name "Sword" with Level 3 gives
            // "Sword +3", and Level 0 leaves the name unchanged.
            if (_data.Level > 0)
            {
                Txt_Name.text += string.Format(" +{0}", _data.Level);
               
            }

            Txt_Power.text = _data.Power.ToString();

            // Both badges are hidden first. Levels 1 to 9 then show "+N" text and exactly 10 shows
            // the diamond. Level 0 or anything above 10 shows neither.
            LevelDiamond.gameObject.SetActive(false);
            LevelText.gameObject.SetActive( false);
            if (_data.Level > 0 && _data.Level < 10)
            {
                LevelText.gameObject.SetActive(true);
                LevelText.text = string.Format("+{0}", _data.Level);
            }
            else if(_data.Level == 10)
            {
                LevelDiamond.gameObject.SetActive(true);
            }

            IQF_Frame.Quality = _data.Quality;
            Img_Equipment.overrideSprite = Resources.Load<Sprite>("icon/" + _data.Icon);
            // Only the Equip type sets the two icons. For any other type they keep whatever state
            // they already had.
            switch (_type)
            {
                case EquipmentDialogType.Equip:
                    _equipIcon.SetActive(true);
                    _chooseIcon.SetActive(false);
                    break;
            }
        }

        void Awake()
        {
            _equipIcon = Btn_Select.transform.FindChild("EquipIcon").gameObject;
            _chooseIcon = Btn_Select.transform.FindChild("ChooseIcon").gameObject;

            // The same sprite is assigned to both icons, so the two differ only in which one is
            // active.
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhuangbei-blue");
            _equipIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            _chooseIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            // The lambda reads _data when the click happens, so it sends the item from the most
            // recent SetData call, not a value captured in Awake.
            Btn_Select.onClick.AddListener(() =>
            {
                SendMessageUpwards("OnItemSelect", _data);
            });

        }

    }

}
