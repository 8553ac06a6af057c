/*
 * Drives the forge's gem inlay panel. The player picks a piece of equipment, gets one gem slot per
 * quality level plus one, and taps a slot to open the gem list dialog. The pick comes back to
 * ChooseGemEnd, which sends an inlay or an unload request. The response callbacks then update the
 * slot array, the equipment model, the package and the power display. currentChooseGem and
 * hasSkillGem are shared by the slot handlers, the dialog and those callbacks. One Alarm at a time
 * hides the power display 1.5 seconds after the latest change.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.NewHand;

namespace Galletor.Hunter.View.Forge
{
    public class MosaicView : MonoBehaviour
    {
        public Button MainItemBtn;

        public GameObject MaterialsGo;

        public GameObject PriceInfo;

        public Text PriceNum;

        public Text InfoText;

        PowerNumView power;

        PackageInfoVO _chooseItem;

        EquipmentPart _choosePart;

        /// <summary>
        /// Index of the slot tapped last, taken from the slot's extra data and read again when the
        /// server answers.
        /// </summary>
        int currentChooseGem;

        /// <summary>
        /// True when the chosen equipment holds a skill gem; the gem dialog then offers attribute
        /// gems only.
        /// </summary>
        bool hasSkillGem;

        /// <summary>
        /// The pending hide-power alarm, kept so a newer change can cancel it.
        /// </summary>
        Alarm _lastAlarm;

        public void Init()
        {
            InfoText.gameObject.SetActive(true);
			// Before any equipment is chosen, the main button shows an add icon that opens the
			// weapon list.
			MainItemBtn.GetComponent<ItemIconView>().InitAddIcon((extra) => {
				DialogSystem.Instance.ShowAllWeaponList(Singleton<UserModel>.Instance.AttrUserInfoVO , ChooseItem);
		    });
            power = ForgeController.Instance.View.PowerNum;

            // The guide pointer sits on the main button only while the inlay guide is active and
            // nothing is chosen yet.
            if (PackageController.Instance.inlay_guide && _chooseItem == null) {
                NewHandsController.Instance.SetPointByGO(MainItemBtn.gameObject, true, transform);
            }
            else {
                NewHandsController.Instance.DestoryPoint();
            }
        }

        /// <summary>
        /// Called back by the weapon list. Stores the part and item, shows the item's power, and
        /// lets a second tap on the icon reopen the list. It rescans the gems before building the
        /// slots.
        /// </summary>
        void ChooseItem(EquipmentPart part, PackageInfoVO chooseItem) {
           _choosePart = part;
           _chooseItem = chooseItem;
           InfoText.gameObject.SetActive(false);
           hasSkillGem = false;
           EquipmentVO tempEquip = new EquipmentVO(chooseItem);
           power.SetPowerNum(tempEquip.Power, 1, true, true);
           MainItemBtn.GetComponent<ItemIconView>().Init(
               chooseItem,
               delegate(PackageInfoVO itemvo, object extra) {
                   DialogSystem.Instance.ShowAllWeaponList(Singleton<UserModel>.Instance.AttrUserInfoVO, ChooseItem);
               });


           // A gem id of 0 marks an empty slot; the scan stops at the first skill gem found.
           if (_chooseItem.gem != null)
           {
               for (int i = 0; i < _chooseItem.gem.Length; i ++) {                  
                   if (_chooseItem.gem[i] == 0)
                   {
                       continue;
                   }
                   ItemVO _currentGem = Singleton<StaticHttpData>.Instance.GetItem(_chooseItem.gem[i]);
                   if (_currentGem.sub_type == (int)GemSubType.SkillGem)
                   {
                       hasSkillGem = true;
                       break;
                   }
               }
           }
           SetMartialsForm();
       }

        void SetMartialsForm(){
            MaterialsGo.gameObject.SetActive(true);
            // There are quality + 1 slots, named "0" to the quality value; for example, quality 2
            // gives slots 0, 1 and 2.
            for (int i = 0; i <= _chooseItem.ItemVO.quality; i ++)
            {
                // A missing gem array or a 0 entry gives the slot an add icon.
                if (_chooseItem.gem != null && _chooseItem.gem[i] != 0)
                {
                    SetIcon(_chooseItem.gem[i], i);
                }
                else
                {
                    SetIcon(0, i);
                }
            }

            if (PackageController.Instance.inlay_guide)
            {
                Vector3 TipsPosition = new Vector3(0, -120);

                NewHandsController.Instance.SetPointByGO(MaterialsGo.transform.GetChild(0).gameObject, true, transform);
                NewHandsController.Instance.SetTipsDialog(transform, "技能宝石万中求一！", TipsPosition);
            }
            else
            {
                NewHandsController.Instance.DestoryPoint();
                NewHandsController.Instance.DestoryTips();
            }
        }

        /// <summary>
        /// A choice whose userItemId is 0 is taken as a request to unload the current slot; any
        /// other choice is inlaid.
        /// </summary>
        void ChooseGemEnd(PackageInfoVO choose) {
           if (choose.userItemId == 0)
           {
              UnloadGem(choose);
           }
           else {
               InlayGem(choose);
           }
           // Reports the inlay guide as finished. The local flag and the hints are cleared only
           // after the server replies.
           if (PackageController.Instance.inlay_guide)
           {
               WWWForm par = new WWWForm();
               par.AddField("type","inlay_guide");

               HTTP.JsonAct("?act=User.updateGuide", par, delegate(GameResponse retdate)
               {
                   PackageController.Instance.inlay_guide = false;
                   NewHandsController.Instance.DestoryPoint();
                   NewHandsController.Instance.DestoryTips();
               }, true, false);
           }
        }

        void UnloadGem(PackageInfoVO choose) {
            // hasSkillGem is cleared before the request is sent, so it changes even if the server
            // never answers.
            if (choose.ItemVO.sub_type == (int)GemSubType.SkillGem) {
                hasSkillGem = false;
            }
            WWWForm par = new WWWForm();
            par.AddField("type", _choosePart.ToString());
            par.AddField("index", currentChooseGem);

            HTTP.JsonAct("?act=Equip.gemUnload", par, delegate(GameResponse ret)
            {
                // currentChooseGem is read here, at response time, to choose which slot to clear.
                _chooseItem.gem[currentChooseGem] = 0;
                Singleton<EquipmentModel>.Instance.SetEquipmentByPart(_choosePart, _chooseItem);
                SetIcon(0, currentChooseGem);
                power.gameObject.SetActive(true);
                power.SetPowerNum(new EquipmentVO(_chooseItem).Power, 1.5f, true, true);
                // The power display stays up for 1500 ms of server time after this change.
                registerAlarm(TimeManager.NowServerMs + 1500);

                // The server's packageChange is applied to the local package model.
                PackageChangeVO _Change = ret.data["packageChange"].GetType<PackageChangeVO>();
                Singleton<PackageModel>.Instance.ModifyPackage(_Change);
            }, true, false);
        }

        void InlayGem(PackageInfoVO choose) {
            WWWForm par = new WWWForm();
            par.AddField("type", _choosePart.ToString());
            par.AddField("index", currentChooseGem);
            par.AddField("gemId", choose.itemId);
            if (choose.ItemVO.sub_type == (int)GemSubType.SkillGem)
            {
                hasSkillGem = true;
            }
            HTTP.JsonAct("?act=Equip.inlay", par, delegate(GameResponse ret)
            {

                // A gem array is created on first inlay with one entry per slot, quality + 1.
                if (_chooseItem.gem == null)
                {
                    _chooseItem.gem = new int[_chooseItem.ItemVO.quality + 1];
                }
                _chooseItem.gem[currentChooseGem] = choose.itemId;
                Singleton<EquipmentModel>.Instance.SetEquipmentByPart(_choosePart ,_chooseItem);
                SetIcon(choose.itemId, currentChooseGem);

                power.gameObject.SetActive(true);
                power.SetPowerNum(new EquipmentVO(_chooseItem).Power, 1.5f, true , true);
                registerAlarm(TimeManager.NowServerMs + 1500);

                PackageChangeVO _Change = ret.data["packageChange"].GetType<PackageChangeVO>();
                Singleton<PackageModel>.Instance.ModifyPackage(_Change);
             }, true, false);
        }

        /// <summary>
        /// Unregisters any earlier alarm before adding the new one, so two quick changes hide the
        /// power display only 1500 ms after the second.
        /// </summary>
        void registerAlarm(long time) {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, delegate()
            {
                power.gameObject.SetActive(false);
            });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }


        void SetIcon(int gemId, int slotIndex) { 
            
            // Both branches store the slot index as extra data; the click handler casts it back to
            // int to set currentChooseGem. hasSkillGem is read at click time, not when the icon is
            // built.
            if(gemId == 0){
                ItemIconView chooseBtn = MaterialsGo.transform.FindChild(slotIndex.ToString()).GetComponent<ItemIconView>();
                chooseBtn.SetExtraData(slotIndex);
                chooseBtn.InitAddIcon(
                    (extra) => {
                        currentChooseGem = (int)extra;
                        // A null current opens the dialog with only the gem list, for an empty
                        // slot.
                        DialogSystem.Instance.ShowGemListDialog(null, hasSkillGem, ChooseGemEnd, false);
                    });
            }else{
                PackageInfoVO gem = new PackageInfoVO();
                gem.itemId = gemId;
                ItemIconView chooseBtn = MaterialsGo.transform.FindChild(slotIndex.ToString()).GetComponent<ItemIconView>();
                chooseBtn.SetExtraData(slotIndex);
                chooseBtn.Init(
                    gem,
                    delegate(PackageInfoVO item, object extra)
                    {
                        currentChooseGem = (int)extra;
                        // Passing the slot's gem opens the dialog with that gem shown as current,
                        // so it can be picked to unload it.
                        DialogSystem.Instance.ShowGemListDialog(gem.ItemVO, hasSkillGem, ChooseGemEnd, false);
                    });
            }

        }

		void Awake ()
		{
			// Fills the rule text from the language table.
			transform.FindChild ("Text").GetComponent<Text> ().text = Singleton<LanguageSystem>.Instance.getText ("mosaic","mosaicRule");
		}
	}
}
