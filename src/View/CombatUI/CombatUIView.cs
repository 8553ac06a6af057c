/*
 * Combat-scene overlay. Awake swaps resolved sprites onto the button images. OnShow turns on the
 * HUD gift, first-recharge and red-bag icons, and OnHide turns them off again.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/CombatUIView")]
    public class CombatUIView : SceneBase
    {
        public Button AccelerateBtn;
        public Button InviteBtn;
        public Button FightBossBtn;
        public Button ChatBtn;
        public Button ExpBtn;
		public Button SocietyBuffIcon;
        public Button ExitBtn;
        public Button RankActiviBtn;
		public Button MoveBtn;
        public GameObject BottonGO;

        public GameObject InfoPanelGO;
        public Text InfoTitle;
        public Text InfoText;
        protected override void Awake()
        {
            base.Awake();
            // Set after base.Awake, so it overrides any value assigned during base setup.
            isHideCombat = false;
			// Each sprite path is resolved with GetPath using the same flags before
			// Resources.Load, one sprite per button image.
			string path= Manager.ResourceManager.GetPath(false,true, "CombatUI/icon_chongbang");
			RankActiviBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			path = Manager.ResourceManager.GetPath(false, true, "CombatUI/tuichutiaozhan");
			CachedTransform.Find("Bottom/ExitBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			path = Manager.ResourceManager.GetPath(false, true, "CombatUI/kuaisuzhandou");
			CachedTransform.Find("Bottom/AccelerateBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			path = Manager.ResourceManager.GetPath(false, true, "CombatUI/yaoqingzudui");
			CachedTransform.Find("Bottom/InviteBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			path = Manager.ResourceManager.GetPath(false, true, "CombatUI/tiaozhanBOSS");
			CachedTransform.Find("FightBossBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        protected override void OnShow()
        {
			base.OnShow();
			
			HUDController.Instance.CheckToGift(true);
			
			HUDController.Instance.CheckToFirstRechargeBtn(true);
			// The red-bag icon is shown only during red-bag time, while OnHide hides it
			// unconditionally.
			if (HUDController.Instance.isRedBagTime)
			{
				HUDController.Instance.ShowRedBagIcon(true);
			}
        }

        protected override void OnHide()
        {
            base.OnHide();
			
			HUDController.Instance.CheckToGift(false);
			
			HUDController.Instance.CheckToFirstRechargeBtn(false);
			HUDController.Instance.ShowRedBagIcon(false);
        }
    }
}
