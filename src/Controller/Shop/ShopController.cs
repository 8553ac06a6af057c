/*
 * Runs the shop screen, which has two modes: the main shop with five tabbed sub-panels, and
 * exchange shops paid with smelting, credit or contribution. InitConfigData must come before
 * InitShop, because InitShop passes the activity flags to the view. Sub-panels are built lazily
 * the first time their tab opens, then only shown or hidden. The exchange panel is a single
 * instance that is reused while the shop type stays the same; its goods come from a server request
 * and are filtered against static data by shop type. BuyExcItem checks the currency locally, then
 * sends the purchase and reports the result through a callback.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using System.Collections.Generic;
using Galletor.Hunter.View.Shop;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.Controller.Shop
{
	
	public class ShopController : BasicSceneController<ShopView>
	{

		public enum ShopType
		{
			Shop = 1,		//主宰商店
			Smelt = 2,		//熔炼商店
			Arena = 3,		//竞技场商店
			Contribute = 4,	//贡献商店
		}
		/// <summary>
		/// Normal through Growth take values 0 to 4 in the same order as _normalSubPanels, so the
		/// value doubles as the array index; None marks that no tab has been shown yet.
		/// </summary>
		public enum SubNormalShopType
		{
			None = 100,
			Normal = 0,
			Treasure,
			BuyGold,
			MonthCard,
			Growth
		}
		private ShopController()
		{
			// The order must match SubNormalShopType values, because ShowNormalShop indexes this
			// array with the enum value.
			_normalSubPanels = new[]
			{
				new SubNormalShopEntity(SubNormalShopType.Normal,typeof(NormalShopPanel),"GUI/Shop/ShopPanel"),
				new SubNormalShopEntity(SubNormalShopType.Treasure,typeof(TreasureView),"GUI/Shop/TresurePanel"),				
				new SubNormalShopEntity(SubNormalShopType.BuyGold,typeof(BuyGoldView),"GUI/Shop/BuyGoldPanel"),
				new SubNormalShopEntity(SubNormalShopType.MonthCard,typeof(MonthCardPanel),"GUI/Shop/MonthCardPanel"),
				new SubNormalShopEntity(SubNormalShopType.Growth,typeof(GrowthPanel),"GUI/Shop/GrowthPanel")
			};
		}
		
		private static readonly ShopController mInstance = new ShopController();

		private SubNormalShopEntity[] _normalSubPanels ;
		/// <summary>
		/// Starts as None so that the first ShowNormalShop call never takes the early return.
		/// </summary>
		private SubNormalShopType _subType = SubNormalShopType.None;
		private bool _rechargeMonthActivity;
		private bool _growthActivity;

		private GameObject _excShopPanel;
		private Transform _cachedShopTf;
		
		public int BuyGoldTime ;
		
		/// <summary>
		/// Setting the panel also refreshes _cachedShopTf, so the response callbacks can use the
		/// cached transform without another lookup.
		/// </summary>
		private GameObject excShopPanel
        {
            get{return _excShopPanel;}
            set{
                _excShopPanel = value;
                _cachedShopTf = value == null? null : value.transform;
            }
        }
		
		private GameObject _normalPanel ;
		private GameObject _chestPanel ;
		private GameObject _buyGoldPanel;
		private GameObject _monthCardPanel;
		private GameObject _growthPanel;
		
		private JsonData _shopJson ;

		private ShopVo _shopInfo;
		
		public void InitConfigData(int buyGoldNum,bool growthActivity,bool rechargeMonthActivity)
		{
			BuyGoldTime = buyGoldNum ;
			_growthActivity = growthActivity ;
			_rechargeMonthActivity = rechargeMonthActivity ;
		}
        
        /// <summary>
        /// The shop type currently shown; InitShop compares the incoming type with it before
        /// CreateExcShop or ShowNormalShop changes it.
        /// </summary>
        private ShopType _type ;
        public void InitShop(ShopType type, SubNormalShopType subType = SubNormalShopType.Normal)
        {
			View.Show();
			View.Init(_growthActivity, _rechargeMonthActivity);
			HUDController.Instance.SetHudState (HUDViewState.PlayerBar | HUDViewState.Bottom);
			// A different type throws away the old exchange panel so that CreateExcShop builds a
			// new one; the same type keeps it.
			if (excShopPanel != null && type != _type) 
			{
				GameObject.Destroy (excShopPanel);
				excShopPanel = null;
			}
			if (type != ShopType.Shop) 
			{
				CreateExcShop (type, View.gameObject);
				return;
			}
			// Guide steps 22 and 23 force the Treasure tab and move the guide on, whatever subType
			// was passed.
			if(Singleton<UserModel>.Instance.NewHand == 22||Singleton<UserModel>.Instance.NewHand == 23)
			{
				ShowNormalShop(SubNormalShopType.Treasure);
				NewHandsController.Instance.ClickBG(string.Empty);
			}
			else
			{
				ShowNormalShop(subType);
			}
        }

		private void ShowNormalShop(SubNormalShopType subType)
		{
			// Returns early when the tab asked for is already open, so clicking the same tab does
			// not re-run the panel's Init.
			if(_type == ShopType.Shop && subType == _subType)
				return;
			_type = ShopType.Shop ;
			_subType = subType;
			View.SelectTabBtn((int)subType);
			// Creates the sub-panel on first use, then calls its Init on every switch.
			_normalSubPanels[(int)subType].Init(View.ButtonPanel.transform);
			// Walks every panel from last to first, so only the chosen one stays active; panels
			// that were never built stay null and are skipped.
			var i = _normalSubPanels.Length ;
			while (i-- > 0)
			{
				if (_normalSubPanels [i].Panel != null)
				{
					_normalSubPanels [i].Panel.SetActive (i == (int)subType) ;
				}
			}
			if (excShopPanel) 
			{
				excShopPanel.SetActive (false);
			}
			View.ShopPanel.SetActive (true);
		}

        private void CreateNormalShop()
        {
	        ShowNormalShop(SubNormalShopType.Normal);
        }

        private void CreateChestPanel()
        {
	        ShowNormalShop(SubNormalShopType.Treasure);
        }

        private void CreateBuyGoldPanel()
        {
	        ShowNormalShop(SubNormalShopType.BuyGold);
        }

        private void CreateMonthCardPanel()
        {
	        ShowNormalShop(SubNormalShopType.MonthCard);
        }

        private void CreateGrowthPanel()
		{
			ShowNormalShop(SubNormalShopType.Growth);
		}
        
        private void CreateExcShop(ShopType type, GameObject parent)
        {
	        _type = type;
			View.ShopPanel.SetActive(false);
	        // The first call creates the panel and zeroes its sizeDelta so it takes the size of
	        // its anchors; later calls just show it again.
	        if (excShopPanel == null) 
			{
		        excShopPanel = DisplayUtils.CreateUiToParent ("GUI/Shop/ShopPanel", parent.transform);
		        excShopPanel.GetComponent<RectTransform> ().sizeDelta = Vector2.zero ;
			}
	        else
	        {
		        excShopPanel.SetActive (true);
	        }

	        // The lambda captures type, so the notice text matches the shop this request was made
	        // for.
	        HTTP.JsonAct("?act=ExcShop.main", null, (ret) =>
	        {
		        _cachedShopTf.FindChild("TopTips/Text").GetComponent<Text>().text = Singleton<StaticHttpData>.Instance.GetRandomNoticeByType ((int)type);
		        _cachedShopTf.FindChild ("Buttom").gameObject.SetActive (false);
		        RefershTopInfo ();
		        _cachedShopTf.FindChild ("SpecialItemMask").gameObject.SetActive (true);
		        Transform panel = _cachedShopTf.FindChild ("SpecialItemMask/Rect/Grid");
		        List<JsonData> goodsList = ret.data ["goodsList"].asList();
		        CreateExcItem (panel, goodsList);
	        }, true);
        }

		private void CreateExcItem(Transform parent,List<JsonData> goodsList)
		{
			DisplayUtils.DestoryAllChildren(parent);
			for (int i = 0; i < goodsList.Count; i++)
			{
				// Each server entry carries only an id and a remaining count; price and shop type
				// come from static data.
				int sid = (int)goodsList[i]["id"];
				ExcShopVO detail = Singleton<StaticHttpData>.Instance.GetExcShopBySid(sid);
				// Goods whose configured type differs from the current shop are left out.
				if(detail.type != (int)_type)
					continue;
				int remainNum = (int)goodsList[i]["remainNum"];
				GameObject item = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", parent);
				item.GetComponent<ShopItemDetail>().SetExcItemInfo(detail,_type,remainNum);				
			}
		}

		private void RefershTopInfo()
		{
			// The main shop has no top currency display; this also makes the Shop case inside the
			// switch unreachable.
			if (_type == ShopType.Shop)
				return;
			var excPanel = excShopPanel;
			if (excPanel == null || excPanel.transform.FindChild ("TopInfo") == null)
				return;
			
			GameObject obj = _cachedShopTf.FindChild ("TopInfo").gameObject;
			Transform tf = obj.transform;
			String path = null;
			// Contribute has no case here, so the TopInfo block stays as it was.
			switch (_type) {
				case ShopType.Shop:
					obj.SetActive (false);
					return;
				case ShopType.Smelt:
					path = "icon/common/icon_smelt_60x60";
					obj.SetActive (true);
					tf.FindChild ("Image").GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> (path);
					tf.FindChild ("NumText").GetComponent<Text> ().text = Singleton<UserModel>.Instance.Smelting.ToString ();
					break;
				case ShopType.Arena:
					path = "icon/common/icon_credit_60x60";
					obj.SetActive (true);
					tf.FindChild ("Image").GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> (path);
					tf.FindChild ("NumText").GetComponent<Text> ().text = Singleton<UserModel>.Instance.Credit.ToString ();
					break;
			}
		}

		/// <summary>
		/// Checks the price against the matching currency first; when it is short, it plays the
		/// error sound, shows a dialog and calls back with false without any request. For example,
		/// a price of 50 with 40 credit in the Arena shop fails. Contribute uses the contribution
		/// field, and Shop uses diamonds.
		/// </summary>
		public void BuyExcItem(ExcShopVO buyItem, Action<bool> callback)
		{
			switch (_type)
			{
				case ShopType.Shop:
					if (buyItem.price > Singleton<UserModel>.Instance.Diamond)
					{
						AudioManager.Instance.PlayError();
						DialogSystem.Instance.ShowConfirmDialog("主宰您钻石不够啊！");
						callback.Invoke(false);
						return;
					}
					break;
				case ShopType.Smelt:
					if (buyItem.price > Singleton<UserModel>.Instance.Smelting)
					{
						AudioManager.Instance.PlayError();
						DialogSystem.Instance.ShowConfirmDialog("主宰您熔炼值不够啊！");
						callback.Invoke(false);
						return;
					}
					break;
				case ShopType.Arena:
					if (buyItem.price > Singleton<UserModel>.Instance.Credit)
					{
						AudioManager.Instance.PlayError();
						DialogSystem.Instance.ShowConfirmDialog("主宰您的声望不够啊！");
						callback.Invoke(false);
						return;
					}
					break;
				case ShopType.Contribute:
					if (buyItem.price > Singleton<UserModel>.Instance.contribution)
					{
						AudioManager.Instance.PlayError();
						DialogSystem.Instance.ShowConfirmDialog("主宰您的贡献不够啊！");
						callback.Invoke(false);
						return;
					}
					break;
			}
			WWWForm form = new WWWForm();
			form.AddField("id", buyItem.id);

			// The callback gets true only inside the response handler, after the server has
			// answered.
			HTTP.JsonAct("?act=ExcShop.buy", form, (ret) =>
			{
				callback(true);
			}, true);
		}

		/// <summary>
		/// Connects each tab button to the method that opens its sub-panel.
		/// </summary>
		protected override void OnBind(ShopView view)
		{
			base.OnBind(view);
			View.ShopIconBtn.onClick.AddListener(CreateNormalShop);
			View.TreasureIconBtn.onClick.AddListener(CreateChestPanel);
			View.BuyGoldBtn.onClick.AddListener(CreateBuyGoldPanel);
			View.MonthCardBtn.onClick.AddListener(CreateMonthCardPanel);
			View.GrowthBtn.onClick.AddListener(CreateGrowthPanel);
		}

		protected override void OnUnbind(ShopView view)
		{
			base.OnUnbind(view);
			// RemoveAllListeners also drops any other listeners on these buttons, not only the
			// ones added in OnBind.
			View.ShopIconBtn.onClick.RemoveAllListeners();
			View.TreasureIconBtn.onClick.RemoveAllListeners();
			View.BuyGoldBtn.onClick.RemoveAllListeners();
			View.MonthCardBtn.onClick.RemoveAllListeners();
			View.GrowthBtn.onClick.RemoveAllListeners();
			
		}

		protected override void OnViewShown()
		{
			base.OnViewShown();
			// Refreshes the currency display each time the view shows, for example after a
			// purchase changes the balance.
			RefershTopInfo();
		}

		/// <summary>
		/// Holds one main-shop tab: the prefab to create and the name of the component type whose
		/// Init runs each time the tab opens.
		/// </summary>
		private class SubNormalShopEntity
        {
            private readonly Type _viewType;
            private readonly string _prefabPath;
            private SubNormalShopType _type;

            public SubNormalShopEntity(SubNormalShopType type, Type viewType, string prefabPath)
            {
                _type = type;
                _viewType = viewType;
                _prefabPath = prefabPath;
            }

            public GameObject Panel { get; private set; }

            public void Init(Transform parent)
            {
                if (Panel == null)
                {
	                Panel = DisplayUtils.CreateUiToParent(_prefabPath, parent);
                    Panel.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                }
				(Panel.GetComponent(_viewType.Name) as SubNormalShopPanel).Init ();
            }
        }

        public static ShopController Instance
        {
            get
            {
                return mInstance;
            }
        }	
		
	}

}
