/*
 * Shows a society's pending join applications ten per page, lets a manager accept or reject each
 * one, start recruiting, and switch whether joining needs approval. Init receives the applicant
 * array and three callbacks. SetPage builds one ApplyDetail row per applicant on the current page.
 * Each row reports back through ChildClickBtn, which fires the agree or reject callback and
 * removes the applicant from the shared Userlist. The approval toggle flips _isApplyOpen locally,
 * restyles and slides its knob, then posts the new value to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using DG.Tweening;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/ApplyListView")]
    public class SocietyDialog : DialogBase
    {
        public GameObject Grid;
        public Button RecruitBtn;
        public Button ApplyOpenBtn;
        public Image ApplyOpenBtnImg;
        public Image ApplyOpen;
        public Image ApplyClose;
        public GameObject Btn_Left;

        public GameObject Btn_Right;
        public Text ApplyPageText;
        /// <summary>
        /// Callbacks supplied by Init; RecruitMember and ChildClickBtn invoke them, so Init must
        /// run before any button or row is used.
        /// </summary>
        Action _recruit;
        Action<long, string> _agree;
        Action<long> _reject;

        /// <summary>
        /// Working copy of the applicants; ChildClickBtn removes handled entries, and SetPage pages
        /// over whatever remains.
        /// </summary>
        List<UserVO> Userlist;
        private bool _isApplyOpen;
        /// <summary>
        /// One-based page index; page n shows Userlist entries (n-1)*10 through (n-1)*10+9.
        /// </summary>
        int currentPage;
        public SocietyDialog()
        {
        }

        public void Init(UserVO[] list, bool isApplyOpen, Action recruit, Action<long, string> agree, Action<long> reject)
        {
            Userlist = list.ToList();
            _recruit = recruit;
            _agree = agree;
            _reject = reject;
            _isApplyOpen = isApplyOpen;
            currentPage = 1;
            RecruitBtn.onClick.RemoveAllListeners();
            RecruitBtn.onClick.AddListener(RecruitMember);
            SetPage();
            // Passing false only snaps the knob to the stored state, so opening the dialog sends
            // no update request.
            SetApplyBtn(false);
            ApplyOpenBtn.onClick.RemoveAllListeners();
            ApplyOpenBtn.onClick.AddListener(()=> 
            {
                _isApplyOpen = !_isApplyOpen;
                SetApplyBtn();
            });
        }

        void SetPage()
        {
            if (currentPage == 1)
            {
                Btn_Left.gameObject.SetActive(false);
            }
            else
            {
                Btn_Left.gameObject.SetActive(true);
            }

            // Page count is the ceiling of Count/10: 25 applicants give 3 pages, 20 give 2, and 0
            // give 0, in which case the label reads 0/0 and the right arrow stays hidden because 1
            // >= 0.
            int num = Userlist.Count % 10 == 0 ? Userlist.Count / 10 : (Userlist.Count / 10 + 1);

            if (currentPage >= num)
            {
                Btn_Right.gameObject.SetActive(false);
            }
            else
            {
                Btn_Right.gameObject.SetActive(true);
            }

            ApplyPageText.text = string.Format("{0}/{1}",num == 0?"0":currentPage.ToString(), num);

            RemoveAllChild(Grid);
            // Rows are rebuilt from scratch each call; the break stops the last page early, so
            // page 3 of 25 creates rows 20 to 24 only.
            for (var i = (currentPage - 1) * 10; i < ((currentPage - 1) * 10) + 10; i++)
            {
                if (i >= Userlist.Count)
                { break; }
                var itemGo = CreateUi("GUI/Society/ApplyDetail", Grid);
                itemGo.GetComponent<ApplyDetail>().Init(Userlist[i], this);
            }
        }

        void RecruitMember()
        {
            _recruit();
            close();
        }

        public void ChildClickBtn(long UID,GameObject GO,bool isAgree)
        {
            // Applicant uids are stored as strings, so each is parsed to long before comparing
            // with the row's UID.
            var user = Userlist.Find(vo => { if (long.Parse(vo.uid) == UID) return true; else return false;});
            if (isAgree)
                _agree(UID,user.name);
            else
                _reject(UID);
            // Removing the applicant here keeps later paging from showing it again.
            Userlist.Remove(user);
            Destroy(GO);
        }

        void SetApplyBtn(bool sendMsg = true)
        {
            var mat = Resources.Load<Material>("Materials/Grey Material");
            // The active side has its material cleared and the other side is greyed; with sendMsg
            // the server is told and the knob tweens over 0.5 seconds to the active side's x,
            // otherwise the knob jumps there directly.
            if (_isApplyOpen)
            {
                ApplyOpen.material = null;
                ApplyClose.material = mat;
                if (sendMsg)
                {
                    ClickApplyOpen(1);
                    ApplyOpenBtnImg.transform.DOLocalMoveX(ApplyOpen.transform.localPosition.x, 0.5f);
                }
                else
                {
                    ApplyOpenBtnImg.transform.localPosition = ApplyOpen.transform.localPosition;
                }
               
            }
            else
            {
                ApplyOpen.material = mat;
                ApplyClose.material = null;
                if (sendMsg)
                {
                    ClickApplyOpen(0);
                    ApplyOpenBtnImg.transform.DOLocalMoveX(ApplyClose.transform.localPosition.x, 0.5f);
                }
                else
                {
                    ApplyOpenBtnImg.transform.localPosition = ApplyClose.transform.localPosition;
                }
            }
        }

        void ClickApplyOpen(int apply)
        {
            WWWForm from = new WWWForm();
            from.AddField("needApply", apply);
          
            // SocietyController is updated only once the server responds, while this dialog's
            // toggle has already changed.
            HTTP.JsonAct("?act=Sociaty.updateNeedApply", from, (GameResponse ret) =>
            {
                SocietyController.Instance.SetApplyOpen(apply);
            });
        }

        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object sPrefab = Resources.Load(prefabPath);
            GameObject go = GameObject.Instantiate(sPrefab) as GameObject;
            if (parent != null)
                go.transform.SetParent(parent.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            // A zero sizeDelta makes the instance's rect match its anchor rectangle within the
            // parent.
            go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            return go;
        }

        public void RemoveAllChild(GameObject parentGameObject)
        {
            // Each child is detached before Destroy because Destroy takes effect only at the end
            // of the frame; without SetParent(null) childCount would never drop and the loop would
            // not end.
            while (parentGameObject.transform.childCount > 0)
            {
                Transform t = parentGameObject.transform.GetChild(0);
                t.SetParent(null);
                GameObject.Destroy(t.gameObject);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            transform.FindChild("Apply/TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyApply", "title");
            transform.FindChild("Apply/btns/ApplyOpen/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyApply", "tips");
        }




    }
}
