/*
 * Draws one equipment slot of the attribute screen from a PackageInfoVO; SetData stores the item
 * and redraws. The slot's equipment part is found by looking up the GameObject's name in
 * EquipmentPartEntity.Entitys. An empty slot shows a pulsing add marker when the viewer is not
 * looking at another user and the equipment model recommends something for that part. A filled
 * slot shows its quality frame, icon, enhancement marker and level. It also shows a new marker
 * when a different item is recommended for the part. Awake caches the Bg, Add, Item and newIcon
 * children, which the slot's prefab must provide.
 */
#region using

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.View.Package;

#endregion

namespace Galletor.Hunter.View.Attribute
{
    public class AttrEquipItem : MonoBehaviour
    {
        private PackageInfoVO _attrEquipVO;

        private Image _img_Bg;
        private Image _img_Add;
        private Image _imge_Item;
        private Image _img_N;
        private ItemQualityFrame _iqf_Frame;
        /// <summary>
        /// Keeps the ShowPlus/HidePlus fade loop chaining; clearing it ends the loop at the next
        /// completed fade.
        /// </summary>
        private bool DoTweenOn;

        public PackageInfoVO GetData()
        {
            return _attrEquipVO;
        }

        public void SetData(PackageInfoVO attrEquipVO)
        {
            _attrEquipVO = attrEquipVO;
            UpdateView();
        }

        private void UpdateView()
        {
            // False while showing another user's data, which suppresses both the add marker and
            // the new marker.
            var flag = MpassportController.Instance().CurGameStatusMode !=
                       GameStatusMode.ShowOtherUser;
            if (_attrEquipVO == null)
            {
                var isCanDress = false;
                // An empty slot whose name is not in Entitys stays blank with no add marker.
                if (EquipmentPartEntity.Entitys.ContainsKey(gameObject.name))
                {
                    var partVal = EquipmentPartEntity.Entitys[gameObject.name].Part;
                    _img_Add.gameObject.SetActive(EquipmentModel.Instance.CommendEquipmentsByPart(
                        partVal)
                                                  != null);
                    _img_Bg.overrideSprite = _imge_Item.overrideSprite = null;
                    _iqf_Frame.Quality = 0;
                    transform.FindChild("EquipInfo").gameObject.SetActive(false);
                    // The add marker set two lines above is overridden below by isCanDress, which
                    // also requires flag.
                    if (flag && EquipmentModel.Instance.CommendEquipmentsByPart(partVal) != null)
                    {
                        isCanDress = true;
                    }
                }
                if (isCanDress)
                {
                    _img_Add.gameObject.SetActive(true);
                    // DoTweenOn is set before HidePlus so the first fade chains into the loop.
                    DoTweenOn = true;
                    HidePlus();
                    RefreshAdd();
                }
                else
                {
                    _img_Add.gameObject.SetActive(false);
                }
                _img_N.gameObject.SetActive(false);
            }
            else
            {
                // Turning the flag off lets a running fade loop stop at its next completion.
                DoTweenOn = false;
                _iqf_Frame.Quality = _attrEquipVO.ItemVO.quality;
                _img_Add.gameObject.SetActive(false);
                _imge_Item.overrideSprite = Resources.Load<Sprite>("icon/" +
                                                                   _attrEquipVO.ItemVO.icon);
                transform.FindChild("EquipInfo").gameObject.SetActive(true);
                // Enhancement level picks the marker: 12 shows the diamond icon, 0 shows neither,
                // and 3 shows "+3".
                if (_attrEquipVO.level > 9)
                {
                    transform.FindChild("EquipInfo/PlusText").gameObject.SetActive(false);
                    transform.FindChild("EquipInfo/diamondIcon").gameObject.SetActive(true);
                }
                else if (_attrEquipVO.level == 0)
                {
                    transform.FindChild("EquipInfo/PlusText").gameObject.SetActive(false);
                    transform.FindChild("EquipInfo/diamondIcon").gameObject.SetActive(false);
                }
                else
                {
                    transform.FindChild("EquipInfo/PlusText").gameObject.SetActive(true);
                    transform.FindChild("EquipInfo/diamondIcon").gameObject.SetActive(false);
                    transform.FindChild("EquipInfo/PlusText").GetComponent<Text>().text = string.Format("+{0}"
                                                                                                        , _attrEquipVO.level);
                }
                // This indexer is used without ContainsKey, so a filled slot's name must be a key
                // in Entitys.
                var partVal = EquipmentPartEntity.Entitys[gameObject.name].Part;
                if (flag && EquipmentModel.Instance.CommendEquipmentsByPart(partVal) != null
                    && EquipmentModel.Instance.CommendEquipmentsByPart(partVal).ItemId != _attrEquipVO.itemId)
                {
                    _img_N.gameObject.SetActive(true);
                }
                else
                {
                    _img_N.gameObject.SetActive(false);
                }
                // Shows the item definition's level, which differs from the enhancement level used
                // for the marker above.
                transform.FindChild("EquipInfo/LevelText").GetComponent<Text>().text =
                    string.Format("Lv.{0}", _attrEquipVO.ItemVO.level);
                transform.FindChild("EquipInfo/LevelText").GetComponent<Text>().color =
                    new Color(0.34f, 0.95f, 0.04f);
            }
        }

        private void ShowPlus()
        {
            if (DoTweenOn)
            {
                // ShowPlus and HidePlus call each other on completion: 1 s fade in, then 1 s fade
                // out, repeating while DoTweenOn holds. With the flag off the alpha snaps to 1 and
                // stays.
                _img_Add.DOFade(1, 1f).OnComplete(HidePlus);
            }
            else
            {
                _img_Add.DOFade(1, 0f);
            }
        }

        private void HidePlus()
        {
            if (DoTweenOn)
            {
                _img_Add.DOFade(0, 1f).OnComplete(ShowPlus);
            }
            else
            {
                // Both ends of the loop snap to full alpha when stopped, so the marker is left
                // fully visible.
                _img_Add.DOFade(1, 0f);
            }
        }

        public void RefreshAdd()
        {
            // DORestart restarts any tweens on the add image.
            _img_Add.DORestart();
        }

        private void Awake()
        {
            Transform ref_transform = transform;
            _img_Bg = ref_transform.Find("Bg").GetComponent<Image>();
            _img_Add = ref_transform.Find("Add").GetComponent<Image>();
            _imge_Item = ref_transform.Find("Item").GetComponent<Image>();
            _iqf_Frame = _img_Bg.GetComponent<ItemQualityFrame>();
            _img_N = ref_transform.FindChild("newIcon").GetComponent<Image>();
        }
    }
}
