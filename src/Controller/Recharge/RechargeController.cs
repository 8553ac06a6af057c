/*
 * Loads the recharge screen: one server request returns the double-diamond amounts and a
 * month-card flag, and its callback fills the next-VIP text, the VIP progress slider and the
 * recharge rows before showing the view. The helpers read the player's VIP level and points from
 * the user model and VIP and recharge settings from the static data singleton. The controller
 * itself is a single shared instance reached through Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User ;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util ;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.HUD;
using System.Linq;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Recharge;
using Galletor.Hunter.Controller;

namespace Galletor.Hunter.Controller.Recharge
{
    public class RechargeController : BasicSceneController<RechargeView>	
    {
		public enum RechargeType
		{
			MONTHCARD28 = 0,
			MONTHCARD88 = 2,
			GROWTH 		= 3
		}

        /// <summary>
        /// Diamond amounts that the server marks as doubled; a recharge row gets the doubled flag
        /// when its diamond value appears in this array.
        /// </summary>
        private int[] doubleDiamonds;
        private bool ismonthRecharge;

        public RechargeController()
        {
        }
        
        private static readonly RechargeController mInstance = new RechargeController();
        
        /// <summary>
        /// Set both fields before calling SetRecharge, because SetRecharge reads them.
        /// </summary>
        public void Init()
		{
			HTTP.JsonAct("?act=Recharge.showRechargeList",null,(ret)=>{
				//一阶段显示充值列表
				doubleDiamonds = ret.data["diamonds"].GetType<int[]>();
				ismonthRecharge = (int)ret.data["isMonthRecharge"] == 1;
				SetNextInfo();
				SetSlider();
				SetRecharge();
				HUDController.Instance.SetHudState(HUDViewState.PlayerBar |HUDViewState.TopBtns | HUDViewState.Bottom);
				View.Show();
			},true);
		}

        private void SetNextInfo()
		{
			// A missing next-level entry means the player has no VIP level left to reach, so the
			// whole VipInfo block is hidden.
			VIPVo _VIPConfigXmlInfo = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv+1);
			if(_VIPConfigXmlInfo == null)
			{
				View.CachedTransform.FindChild("MainPanel/VipInfo").gameObject.SetActive(false);
				return;
			}
			// Diamonds still needed, e.g. next level needs 1000 and the player has 300 points, so
			// 700 is shown.
			int _diamondNum = _VIPConfigXmlInfo.recharge - Singleton<UserModel>.Instance.VipPoint;
			View.diamondNumText.text = _diamondNum.ToString();
			View.diamondText1.text   = Singleton<LanguageSystem>.Instance.getText("Vip","next recharge1");
			View.diamondText2.text   = Singleton<LanguageSystem>.Instance.getText("Vip","next recharge2")+"VIP"+(Singleton<UserModel>.Instance.Viplv + 1).ToString();
		}

        private void SetSlider()
		{
			// The current level's entry is only used when there is no next level; the slider is
			// then full and shows recharge/recharge.
			VIPVo _VIPConfigXmlInfo = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv);
			VIPVo _VIPConfigXmlInfo2 = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv+1);
			if(_VIPConfigXmlInfo2 == null)
			{
				View.VipSlider.value = 1;
				View.VipSlider.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = _VIPConfigXmlInfo.recharge + "/" + _VIPConfigXmlInfo.recharge;
				return ;
			}
			// Fraction of the next level's threshold, e.g. 300 points against 1000 gives 0.3.
			float _points = (float)Singleton<UserModel>.Instance.VipPoint / (float)_VIPConfigXmlInfo2.recharge;
			
            View.VipSlider.value = _points;
            View.VipSlider.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<UserModel>.Instance.VipPoint + "/" + _VIPConfigXmlInfo2.recharge; 
		}

        private void SetRecharge()
		{
			// Clears old rows first so that calling this again does not duplicate entries.
			DisplayUtils.DestoryAllChildren(View.Grid.transform);
			List<RechargeVO> list = Singleton<StaticHttpData>.Instance.GetAllRechargeList();
			
			for (int i = 0; i < list.Count; i++)
			{
				// Only entries of type 1 pass this check, so each created row goes through Init
				// with its doubled flag.
				if (list[i].type != 1)
                {
                    continue;
                }
				if(list[i].type == 0)
				{
					if(ismonthRecharge)
					{
						continue;
					}
				}
				GameObject _rechargeDetail = DisplayUtils.CreateUiToParent("GUI/Recharge/RechargeDetail",View.Grid.transform);
				if(list[i].type == 0)
				{
					_rechargeDetail.GetComponent<RechargeDetail>().InitMonthCard(list[i],ismonthRecharge);
				}
				else
				{
					_rechargeDetail.GetComponent<RechargeDetail>().Init(list[i],doubleDiamonds.Contains(list[i].diamond));
				}
			}
		}

        public static RechargeController Instance
        {
            get
            {
                return mInstance;
            }
        }
	}
}
