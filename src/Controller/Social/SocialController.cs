/*
 * Runs the social screen, which has a friends tab and a worship tab. Init shows the view, sets the
 * HUD and opens the requested tab; the tab buttons switch tabs later. Each tab switch moves the
 * Icon/Choose highlight from the previously chosen button, clears the bottom container and
 * instantiates that tab's prefab into it. ChooseBtn lives on the single shared instance, so it
 * carries the highlighted button across openings.
 */
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Social;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Object = UnityEngine.Object;

namespace Galletor.Hunter.Controller.Social
{
	public class SocialController : BasicSceneController<SocialView>
	{
		#region constructer
		private static readonly SocialController mInstance = new SocialController();

		public SocialController()
		{

		}

		public static SocialController Instance
		{
			get { return mInstance; }
		}
		#endregion
		
        /// <summary>
        /// 上一个选中按钮
        /// </summary>
        private GameObject ChooseBtn;

        /// <summary>
        /// Set only by Init; clicking a tab button does not update it.
        /// </summary>
        private SocialType currentType;

        public enum SocialType
        {
            Worship,Friend
        }

		/// <summary>
		/// Opens the friends tab by default; WorshipType.lv is passed on only when the worship tab
		/// is requested.
		/// </summary>
		public void Init(SocialType type = SocialType.Friend, WorshipType worshiptype = WorshipType.lv)
		{
			View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);

            //重新打开该界面时，默认显示
            currentType = type;
            switch (currentType)
            {
                case SocialType.Friend :
                    SetFriendView();
                    break;
                case SocialType.Worship:
                    SetWorshipView(worshiptype);
                    break;
            }
		}

	    private void SetFriendView() {
            // The old highlight is hidden only when a different button was highlighted; it stays
            // null until a tab has been opened.
            if (ChooseBtn != View.FriendBtn.gameObject && ChooseBtn != null)
            {
                ChooseBtn.transform.FindChild("Icon/Choose").gameObject.SetActive(false);
            }
            ChooseBtn = View.FriendBtn.gameObject;
            ChooseBtn.transform.FindChild("Icon/Choose").gameObject.SetActive(true);
            // The previous tab's content is destroyed first, so the bottom container holds only
            // one tab view.
            DisplayUtils.DestoryAllChildren(View.BottomGO.transform);
            var obj = CreateUi("GUI/Social/FriendsView", View.BottomGO);
            obj.GetComponent<FriendsView>().Init();
        }

        private void SetWorshipView(WorshipType type)
        {
            if (ChooseBtn != View.WorshipBtn.gameObject && ChooseBtn != null)
            {
                ChooseBtn.transform.FindChild("Icon/Choose").gameObject.SetActive(false);
            }
            ChooseBtn = View.WorshipBtn.gameObject;
            ChooseBtn.transform.FindChild("Icon/Choose").gameObject.SetActive(true);
            DisplayUtils.DestoryAllChildren(View.BottomGO.transform);
            var obj = CreateUi("GUI/Social/Worship/WorshipView", View.BottomGO);
            // The worship view opens on the page for the given WorshipType.
            obj.GetComponent<WorshipView>().ShowFirstPage(type);
        }

		protected override void OnBind(SocialView view)
		{
			base.OnBind(view);
            view.FriendBtn.onClick.AddListener(() =>
			{
                SetFriendView();
			});

            // Clicking the worship button always opens it with WorshipType.lv, whatever type Init
            // used.
            view.WorshipBtn.onClick.AddListener(() =>
            {
                SetWorshipView(WorshipType.lv);
            });
		}

        /// <summary>
        /// Loads and instantiates a prefab under the parent and resets its local transform and
        /// sizeDelta, just as SmeltController's helper does.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            Object t = Resources.Load(prefabPath);
            GameObject res = Object.Instantiate(t) as GameObject;
            if (parent != null)
            {
                res.transform.SetParent(parent.transform);
            }
            res.transform.localScale = Vector3.one;
            res.transform.localPosition = Vector3.zero;
            res.transform.localEulerAngles = Vector3.zero;
            res.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            return res;
        }

	}
}
