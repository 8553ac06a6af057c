/*
 * Shows one acupoint. Init takes the point's data and a state, places the name label beside the
 * icon, and picks the icon sprite for the state. It also wires both the icon and the label's child
 * image to a single click handler. On click, a tip is built from the point's name, an activation
 * line and a localized template, then shown in a tips dialog. The template is filled with the
 * point's positive stat bonuses, a colour, its unlock level and its chance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Framework;
using Galletor.Framework.Log;

namespace Galletor.Hunter.View.Martial
{
    /// <summary>
    /// 穴位
    /// </summary>
    public class AcupointView : MonoBehaviour 
    {
        public Image PointImage;
        public Text PointName;
        private AcupointVO _acupointInfo;
        private int status = 0;//0未解锁，1已解锁未激活，2已激活

        public void Init(AcupointVO info,int state)
        {
            this._acupointInfo = info;
            SetName();
            this.SetState(state);
            // Listeners are cleared first so that calling Init again on a reused view leaves
            // exactly one click handler on each button.
            PointImage.GetComponent<Button>().onClick.RemoveAllListeners(); 
            PointImage.GetComponent<Button>().onClick.AddListener(ClickBtn);
            PointName.transform.FindChild("Image").GetComponent<Button>().onClick.RemoveAllListeners();
            PointName.transform.FindChild("Image").GetComponent<Button>().onClick.AddListener(ClickBtn);
            
        }

        private void SetName()
        {
            this.PointName.text = _acupointInfo.name;
            // The text is set first so preferredWidth measures the new name. The offset puts the
            // label's near edge 30 units from the icon centre. For example, a width of 80 gives
            // 70, so the label goes to x = -70 when z is 1 or x = 70 when z is 2. Any other z
            // leaves the position unchanged.
            var xlen = 30 + (int)(this.PointName.preferredWidth / 2);
            if (_acupointInfo.z == 1) 
            {
                this.PointName.transform.localPosition = new Vector3(-xlen, 0);
            }
            else if (_acupointInfo.z == 2) 
            {
                this.PointName.transform.localPosition = new Vector3(xlen, 0);
            }
        }

        /// <summary>
        /// 设置激活状态 0 1指定 2已指定
        /// </summary>
        public void SetState(int state)
        {
            // status is stored even for an unknown state, which only logs an error and keeps the
            // previous sprite.
            this.status = state;
            var path = "";
            switch (state)
            {
                case 0:
                    path = "icon/Regulating/Regulating_3";
                        break;
                case 1:
                        path = "icon/Regulating/Regulating_1";
                        break;
                case 2:
                     path = "icon/Regulating/Regulating_2";
                        break;
                default:
                    MLogger.LogError("regulating state error");
                    return;
            }
            this.PointImage.overrideSprite = Resources.Load<Sprite>(path);
        }

        private void ClickBtn()
        {
            String str = _acupointInfo.name;
            // Only status 1 gets the "activate" text; statuses 0 and 2 both take the other branch.
            if (this.status == 1)
            {
                str += Singleton<LanguageSystem>.Instance.getText("martial", "activate");
            }
            else
            {
                str += Singleton<LanguageSystem>.Instance.getText("martial", "not activate");
            }
            str += "\n";

            String color;
            // The colour passed to the template depends on whether the player's level is still
            // below the point's unlock level.
            if (Singleton<UserModel>.Instance.Level < _acupointInfo.unlock)
            {
                color = "E41401";
            }
            else
            {
                color = "57F10B";
            }

             str += Singleton<LanguageSystem>.Instance.getReplaceTxt("martial", "regulating point", getEffectString(), color, _acupointInfo.unlock, _acupointInfo.chance);
            DialogSystem.Instance.ShowTipsDialog(str,300,null);

        }

        private string getEffectString()
        {
            // Each stat above zero adds one "label+value" line: hp 50 and attack 12 give two
            // lines. Stats at zero or below are left out.
            String str = String.Empty;
            if (_acupointInfo.hp > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "hp") + "+"  + _acupointInfo.hp + "\n";
            }
            if (_acupointInfo.mp > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "mp") + "+" + _acupointInfo.mp + "\n";
            }
            if (_acupointInfo.attack > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "attack") + "+" + _acupointInfo.attack  + "\n";
            }
            if (_acupointInfo.armor > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "armor") + "+" + _acupointInfo.armor  + "\n";
            }
            if (_acupointInfo.hit > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "hit") + "+" + _acupointInfo.hit + "\n";
            }
            if (_acupointInfo.dodge > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "dodge") + "+" + _acupointInfo.dodge + "\n";
            }
            if (_acupointInfo.crit > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "crit") + "+" + _acupointInfo.crit  + "\n";
            }
            if (_acupointInfo.uncrit > 0)
            {
                str += Singleton<LanguageSystem>.Instance.getText("common", "uncrit") + "+" + _acupointInfo.uncrit  + "\n";
            }
            // Drops the last character, which is the newline after the final stat line.
            return str.Substring(0, str.Length - 1);
        }
    }
}
