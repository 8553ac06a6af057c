/*
 * Shows a pop-up menu of five member actions next to a tapped point. Init stores the caller's
 * callback, places the panel, and can grey out or hide buttons by index. Index order 0 to 4 is
 * view info, raise post, lower post, kick and add friend, and canUse, showBtns and ButtonName all
 * share it. Each button handler reports its ButtonName to the stored callback and then closes the
 * dialog, so one press ends the menu. Clicking the mask also closes it.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/MemberBtnList")]
    public class MemberBtnListDialog : DialogBase
    {
        public Button ViewInfoBtn;
        public Button UpPostBtn;
        public Button LowPostBtn;
        public Button KickBtn;
        public Button AddFriendBtn;

        private Action<ButtonName> _CallBack;
        /// <summary>
        /// If canUse is given, it must hold at least five flags in button order. showBtns may be
        /// shorter, and then only its first entries are applied, but more than five entries would
        /// index past the button array. A null callback is allowed because every handler checks for
        /// it.
        /// </summary>
        public void Init(Vector3 pos, bool[] canUse, Action<ButtonName> CallBack, bool[] showBtns=null)
        {
            _CallBack = CallBack;
            GetPosition(pos);
            if (canUse!=null)
            {
                SetBtnUse(ViewInfoBtn, canUse[0]);
                SetBtnUse(UpPostBtn, canUse[1]);
                SetBtnUse(LowPostBtn, canUse[2]);
                SetBtnUse(KickBtn, canUse[3]);
                SetBtnUse(AddFriendBtn, canUse[4]);
            }
            if (showBtns!=null)
            {
                Button[] btns = new Button[] { ViewInfoBtn, UpPostBtn, LowPostBtn, KickBtn, AddFriendBtn };
                for (int i = 0; i < showBtns.Length; i++)
                {
                    btns[i].gameObject.SetActive(showBtns[i]);
                }
            }
            ViewInfoBtn.onClick.AddListener(ViewInfo);
            UpPostBtn.onClick.AddListener(UpPost);
            LowPostBtn.onClick.AddListener(LowPost);
            KickBtn.onClick.AddListener(Kick);
            AddFriendBtn.onClick.AddListener(AddFriend);
        }
        /// <summary>
        /// Converts a screen-pixel point to canvas units using the ratio of the Canvas size to the
        /// screen size, so a 1280-wide canvas on a 640-pixel screen doubles x. If the panel's width
        /// added to the converted x passes the scaled screen width, pivot x 1.1 opens the panel to
        /// the left of the point. Otherwise pivot x -0.1 opens it to the right. Pivot y 0.7 puts
        /// about 70% of the panel below the point.
        /// </summary>
        private void GetPosition(Vector3 _pos)
        {
            Vector2 sizeScreen = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
            Vector3 scale = new Vector3(sizeScreen.x / Screen.width, sizeScreen.y / Screen.height);
            Vector3 pos = new Vector3(_pos.x * scale.x, _pos.y * scale.y);
            if (pos.x + transform.FindChild("MemberBtnList").GetComponent<RectTransform>().rect.width > Screen.width * scale.x)
            {
                transform.FindChild("MemberBtnList").GetComponent<RectTransform>().pivot = new Vector2(1.1f, 0.7f);
            }else
            {
                transform.FindChild("MemberBtnList").GetComponent<RectTransform>().pivot = new Vector2(-0.1f, 0.7f);
            }
            transform.FindChild("MemberBtnList").GetComponent<RectTransform>().anchoredPosition = pos;
        }
        /// <summary>
        /// Disabled buttons get the shared grey material on both the button image and its child
        /// named Image. Enabling sets both materials back to null, which restores the default UI
        /// material.
        /// </summary>
        private void SetBtnUse(Button btn, bool use)
        {
            btn.interactable = use;
            if (use)
            {
                btn.GetComponent<Image>().material = null;
                btn.transform.FindChild("Image").GetComponent<Image>().material = null;
            }
            else
            {
                Material material = Resources.Load<Material>("Materials/Grey Material");
                btn.GetComponent<Image>().material = material;
                btn.transform.FindChild("Image").GetComponent<Image>().material = material;
            }
        }
        /// <summary>
        /// Every handler calls the callback before close(), so the callback runs while the dialog
        /// is still open.
        /// </summary>
        private void ViewInfo()
        {
            if (_CallBack!=null)
            {
                _CallBack(ButtonName.ViewInfo);
            }
            close();
        }
        private void UpPost()
        {
            if (_CallBack != null)
            {
                _CallBack(ButtonName.UpPost);
            }
            close();
        }
        private void LowPost()
        {
            if (_CallBack != null)
            {
                _CallBack(ButtonName.LowPost);
            }
            close();
        }
        private void Kick()
        {
            if (_CallBack != null)
            {
                _CallBack(ButtonName.Kick);
            }
            close();
        }
        private void AddFriend()
        {
            if (_CallBack != null)
            {
                _CallBack(ButtonName.AddFriend);
            }
            close();
        }
        protected override void Awake()
        {
            // Set before base.Awake runs, so a click on the mask closes this dialog.
            isClickMaskClose = true;
            base.Awake();
        }

        /// <summary>
        /// Builds a new dialog through MonoView and shows it at once. The View in the returned
        /// request is the new instance, not the one this is called on.
        /// </summary>
        public CreateViewRequest<MemberBtnListDialog> Create()
        {
            var req = MonoView.Create<MemberBtnListDialog>();
            req.View.Show();

            return req;

        }

        /// <summary>
        /// Values follow the index order used by canUse and showBtns.
        /// </summary>
        public enum ButtonName
        {
            ViewInfo,
            UpPost,
            LowPost,
            Kick,
            AddFriend
        }
    }
}
