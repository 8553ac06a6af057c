/*
 * Dialog for choosing and equipping a title. Init asks the server for owned title ids, then builds
 * a leading null entry for unequipping plus one entry per known title, with unowned ones greyed.
 * clickTitle fills the info texts and enables the equip button only for owned titles or the null
 * entry. EquipTitle posts the choice, sending 0 for none, passes the same id to the Init callback
 * and closes the dialog.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
	[RequirePrefab("GUI/Attribute/TitleDialog")]
	public class TitleDialogView : DialogBase
	{
		public GameObject TitleGrid;
		public Text AddAttriTitleText;//无一

		public Text AddAttriText;//属性
		public Text GetWayText;//描述

		public Button EquipButton;

		/// <summary>
		/// Set only by the Init response; SetAllTitleBtn and clickTitle read it, so they depend on
		/// that response having arrived.
		/// </summary>
		private int[] _getTitles;//已领取的称号
		/// <summary>
		/// Null means the unequip entry or no choice yet; EquipTitle then sends and reports id 0.
		/// </summary>
		private TitleVo _currentChoose;//选中的称号

		public TitleDialogView(){}

		private System.Action<int> _callback;
		public void Init(System.Action<int> callback)
		{
            _callback = callback;
			// The grid, button listener and button state are set up only inside the response,
			// after the owned ids are known.
			HTTP.JsonAct("?act=User.getTitles", null, delegate (GameResponse ret)
			{
				_getTitles = ret.data["titleIds"].GetType<int[]>();
				SetAllTitleBtn();
				EquipButton.onClick.AddListener(EquipTitle);
				SetButton(false);//未选中可点击状态
			}, true, false);
		}

		private void SetAllTitleBtn()
		{
			// The leading entry has null info and is marked as owned, so it is never greyed.
			GameObject o = DisplayUtils.CreateUiToParent("GUI/Attribute/TitleDetail", TitleGrid.transform);
			o.GetComponent<TitleDetail>().Init(null, true, clickTitle);
			var titles = Singleton<StaticHttpData>.Instance.GetAllTitleList();
			for(int i=0;i<titles.Count;i++)
			{
				GameObject obj = DisplayUtils.CreateUiToParent("GUI/Attribute/TitleDetail", TitleGrid.transform);
				obj.GetComponent<TitleDetail>().Init(titles[i], _getTitles.Contains(titles[i].id), clickTitle);
			}
		}

		/// <summary>
		/// The grey material goes on both the button image and its first child's image so the whole
		/// button looks disabled.
		/// </summary>
		private void SetButton(bool canUse)
		{
			if (canUse)
			{
				EquipButton.interactable = true;
				EquipButton.GetComponent<Image>().material = null;
				EquipButton.transform.GetChild(0).GetComponent<Image>().material = null;
			}
			else
			{
				EquipButton.interactable = false;
                var mat = Resources.Load<Material>("Materials/Grey Material");
                EquipButton.GetComponent<Image>().material = mat;
                EquipButton.transform.GetChild(0).GetComponent<Image>().material = mat;
            }
		}

		public void clickTitle(TitleVo choose)
		{
			_currentChoose = choose;
			if (choose != null)
			{
				string attri = GetIntro(choose);
				AddAttriText.text = attri;
				GetWayText.text = choose.desc;

				// Owned titles show green texts and enable equipping; unowned ones show grey
				// attribute text, red acquisition text and a disabled button.
				if (_getTitles.Contains(choose.id))
				{
                    AddAttriTitleText.text = Singleton<LanguageSystem>.Instance.getText("TitleDialogView", "title");
					AddAttriText.color = new Color(0.34f, 0.95f, 0.04f);
					GetWayText.color = new Color(0.34f, 0.95f, 0.04f);

					SetButton(true);
				}
				else
				{
                    AddAttriTitleText.text = Singleton<LanguageSystem>.Instance.getText("TitleDialogView", "title1");
                    AddAttriText.color = new Color(0.5f, 0.5f, 0.5f);
					GetWayText.color = new Color(0.9f, 0.08f, 0f);

					SetButton(false);
				}
			}
			else
			{
                // The null entry clears both texts and enables equipping, which sends titleId 0.
                AddAttriTitleText.text = Singleton<LanguageSystem>.Instance.getText("TitleDialogView", "title");
                AddAttriText.color = new Color(0.34f, 0.95f, 0.04f);
                GetWayText.color = new Color(0.34f, 0.95f, 0.04f);

                AddAttriText.text = string.Empty;
				GetWayText.text = string.Empty;

				SetButton(true);
			}
		}

		private void EquipTitle()
		{
			WWWForm form = new WWWForm();
			if (_currentChoose == null)
				form.AddField("titleId", 0);
			else
				form.AddField("titleId", _currentChoose.id);
			// The callback and close run only in the success handler of the request.
			HTTP.JsonAct("?act=User.changeTitle", form, delegate (GameResponse ret)
			{
				if (_callback != null)
				{
					if (_currentChoose != null)
						_callback(_currentChoose.id);
					else
						_callback(0);
				}
                close();
			}, true, false);
		}

		/// <summary>
		/// Concatenates one localized line per positive stat in the fixed order hp, mp, attack,
		/// armor, hit, dodge, crit, uncrit; hp 100 and crit 5 give the hp text followed by the crit
		/// text, and no positive stat gives an empty string.
		/// </summary>
		private string GetIntro(TitleVo title)
		{
			string rs = string.Empty;
			if(title.hp>0)
			{
                rs += Singleton<LanguageSystem>.Instance.getReplaceTxt("TitleDialogView", "hp", title.hp);
			}

            if (title.mp > 0)
            {
                rs += Singleton<LanguageSystem>.Instance.getReplaceTxt("TitleDialogView", "mp", title.mp);
            }

            if (title.attack > 0)
            {
                rs += Singleton<LanguageSystem>.Instance.getReplaceTxt("TitleDialogView", "attack", title.attack);
            }

            if (title.armor > 0)
            {
                rs += Singleton<LanguageSystem>.Instance.getReplaceTxt("TitleDialogView", "armor", title.armor);
            }

            if (title.hit > 0)
            {
                rs += Singleton<LanguageSystem>.Instance.getReplaceTxt("TitleDialogView", "hit", title.hit);
            }

            if (title.dodge > 0)
            {
                rs += Singleton<LanguageSystem>.Instance.getReplaceTxt("TitleDialogView", "dodge", title.dodge);
            }

            if (title.crit > 0)
            {
                rs += Singleton<LanguageSystem>.Instance.getReplaceTxt("TitleDialogView", "crit", title.crit);
            }

            if (title.uncrit > 0)
            {
                rs += Singleton<LanguageSystem>.Instance.getReplaceTxt("TitleDialogView", "uncrit", title.uncrit);
            }
			return rs;
		}

		protected override void Awake()
		{
            base.Awake();
            // Localizes the static labels and loads the equip and unequip button images when the
            // dialog is created.
            CachedTransform.FindChild("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "titleDlg");
            CachedTransform.FindChild("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "closeTips");
            CachedTransform.FindChild("TitleInfo/AddAttriTitleText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "AddAttriTitle");
            CachedTransform.FindChild("TitleInfo/GetWayTitleText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "GetWayTitle");
            
            string p = ResourceManager.GetPath(false, true, "Attribute/zi-peidai");
            CachedTransform.Find("EquipBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(p);
			p = ResourceManager.GetPath(false, true, "Attribute/zi-xiexia");
			CachedTransform.Find("BottomBtn/UnequipBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(p);
		}


	}
}
