/*
 * Lists the equipment that can go into one equipment part, with the item now worn shown at the
 * top. CreateEquip makes the dialog, fills it through createEquip and stores the selection
 * callback. createEquip sets the title from the part's name, shows or collapses the current item
 * area, and adds one EquipmentDialogItem under the grid for each piece from the model, marking the
 * recommended one. The close button is wired in OnStart.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Controller.Equipment;

namespace Galletor.Hunter.View.Equipment
{
    /// <summary>
    /// 装备界面
    /// </summary>   
    [RequirePrefab("GUI/Equipment/EquipmentDialog")]
    public class EquipmentDialog : DialogBase
    {
        //==========================================预制路径BEGIN============================================//

        private const string _equipmentItemPrefabPath = "GUI/Equipment/EquipmentDialogItem";

        //===========================================预制路径END============================================//

        public Text Txt_TopName;
        public Button Btn_Close;
        public Transform Tf_Grid;
        public GameObject GO_EquipNow;
        private EquipmentDialogType _dialogType;
        private EquipmentModel _equipmentModel = Singleton<EquipmentModel>.Instance;
        private System.Action<EquipmentVO> _onSelect;

        protected override void OnStart()
        {
            base.OnStart();
            Btn_Close.onClick.AddListener(this.close);
        }

        /// <summary>
        /// Returns a new dialog with no part filled in and no selection callback.
        /// </summary>
        public static EquipmentDialog Create()
        {
            var request = MonoView.Create<EquipmentDialog>();
            return request.View;
        }

        public static EquipmentDialog CreateEquip(EquipmentPart part, System.Action<EquipmentVO> onSelect)
        {
            var request = MonoView.Create<EquipmentDialog>();
            EquipmentDialog dlg = request.View;
            dlg.createEquip(part);
            dlg._onSelect = onSelect;
            return dlg;
        }

        private void createEquip(EquipmentPart part)
        {
            _dialogType = EquipmentDialogType.Equip;
            // The part's name comes from EquipmentPartEntity keyed by the enum name, so the part
            // must have an entry there or the lookup throws.
            Txt_TopName.text = LanguageSystem.Instance.getReplaceTxt("EquipmentDialog", "TopName", EquipmentPartEntity.Entitys[part.ToString()].Name);
            // The grid's grandparent is the scroll area; it moves and resizes when the current
            // item area is hidden.
            RectTransform rect = Tf_Grid.parent.parent.GetComponent<RectTransform>();
            Vector3 originPos = rect.localPosition;

            //当前装备
            EquipmentVO nowEquipmentVO = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
            // With nothing worn in this part, the current item panel is hidden and the scroll area
            // is moved to y 0 and given a zero height change, which keeps its x and z.
            if (nowEquipmentVO == null)
            {
                GO_EquipNow.SetActive(false);
                rect.localPosition = new Vector3(originPos.x, 0, originPos.z);
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, 0);
            }
            else
            {
                GO_EquipNow.SetActive(true);
                EquipmentDialogItem item = GO_EquipNow.transform.FindChild("EquipmentDialogItem").gameObject.GetComponent<EquipmentDialogItem>();
                item.SetData(_dialogType, nowEquipmentVO);
            }

            //生成装备列表
            List<EquipmentVO> vos = _equipmentModel.GetEquipmentsByType(part, true);
            // Every item gets the same recommended piece, so each one can work out for itself
            // whether it is the recommended one.
            EquipmentVO commend = _equipmentModel.CommendEquipmentsByPart(part);
            
            for (int i = 0; i < vos.Count; i++)
            {
                GameObject go = DisplayUtils.CreateUiToParent(_equipmentItemPrefabPath, Tf_Grid);
                EquipmentDialogItem item = go.GetComponent<EquipmentDialogItem>();
                item.SetData(_dialogType, vos[i]);
                item.SetCommend(commend);
            }
        }

        /// <summary>
        /// Passes the chosen piece to the callback and then closes; the callback must have been set
        /// through CreateEquip.
        /// </summary>
        private void OnItemSelect(EquipmentVO vo)
        {
            _onSelect(vo);
            base.close();
        }
    }

}
