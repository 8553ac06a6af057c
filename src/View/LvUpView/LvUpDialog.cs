/*
 * Announces a level-up that unlocks either a system or a skill. Init or InitSkill fills the texts
 * and icon, hides the other icon holder and binds the BackClick area to a matching close routine.
 * On click, the close routine unbinds the click, fades the background and texts over 0.5 seconds,
 * then flies the icon to a button in the bottom HUD bar found by GetPos, and only then runs the
 * callback and closes. Clicking the mask does not close the dialog, so the flow goes only through
 * BackClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model;
using Galletor.Hunter.Framework.Event;
using DG.Tweening;
using System;


namespace Galletor.Hunter.View.LvUpView
{
    [RequirePrefab("GUI/Dialog/LvUpDialog")]
    public class LvUpDialog : DialogBase
    {
        public Text LevelText;
        public Text FunctionText;
        public Image IconImage;
        public Image SkillImage;
        private UnlockSystemVO _lockSystemVo;
        private SkillVO _lockSkillVo;
        private Action _callback;
        /// <summary>
        /// For a system unlock; the icon is loaded from icon/Function/ plus the system id, and the
        /// same id chooses the HUD button the icon flies to.
        /// </summary>
        public void Init(int level,UnlockSystemVO Function ,Action callback )
        {
            _lockSystemVo = Function;
            LevelText.text = LanguageSystem.Instance.getReplaceTxt("dialog", "level up", level);
            FunctionText.text = LanguageSystem.Instance.getReplaceTxt("dialog", "unlock system", _lockSystemVo.system);
            transform.FindChild("SkillBG").gameObject.SetActive(false);
            IconImage.overrideSprite = Resources.Load<Sprite>("icon/Function/" + Function.id);
            EventTriggerListener.Get(transform.FindChild("BackClick").gameObject).onClick = ClickSysClose;
            _callback = callback;
        }

        /// <summary>
        /// For a skill unlock; the skill icon always flies to the button that GetPos maps id 0 to.
        /// </summary>
        public void InitSkill(int level, SkillVO skill,Action callback)
        {
            _lockSkillVo = skill;
            _callback = callback;
            transform.FindChild("IconBG").gameObject.SetActive(false);
            LevelText.text = LanguageSystem.Instance.getReplaceTxt("dialog", "level up", level);
            FunctionText.text = LanguageSystem.Instance.getReplaceTxt("dialog", "unlock skill", _lockSkillVo.name );
            SkillImage.overrideSprite = Resources.Load<Sprite>("icon/Skills/" + _lockSkillVo.icon);
            EventTriggerListener.Get(transform.FindChild("BackClick").gameObject).onClick = ClickSkillClose;
        }

        protected override void Awake()
        {
            isClickMaskClose = false;
            base.Awake();
        }

        private void ClickSysClose(GameObject o)
        {
            // Removing the handler first stops a second click from starting the animation twice.
            EventTriggerListener.Get(transform.FindChild("BackClick").gameObject).onClick = null;
            transform.FindChild("Background").GetComponent<Image>().DOFade(0, 0.5f);
            LevelText.DOFade(0, 0.5f);
            // Only the text fade gets a completion handler; all three fades last 0.5 seconds, so
            // the icon moves once they have all ended.
            FunctionText.DOFade(0, 0.5f).OnComplete(() =>
            {
                GameObject icon = transform.FindChild("IconBG").gameObject;
                // DOMove works in world space, matching the world corners that GetPos returns.
                icon.transform.DOMove(GetPos(_lockSystemVo.id), 0.5f).OnComplete(() =>
                    {
                        if (_callback != null)
                        {
                            _callback();
                        }
                        close();
                    });
            }); 
        }

        private void ClickSkillClose(GameObject o)
        {
            EventTriggerListener.Get(transform.FindChild("BackClick").gameObject).onClick = null;
            transform.FindChild("Background").GetComponent<Image>().DOFade(0, 0.5f);
            LevelText.DOFade(0, 0.5f);
            FunctionText.DOFade(0,0.5f).OnComplete(() =>
            {
                GameObject icon = transform.FindChild("SkillBG").gameObject;
                icon.transform.DOMove(GetPos(0), 0.5f).OnComplete(() =>
                {
                    if(_callback != null)
                    {
                        _callback();
                    }
                    // Closes through DialogSystem and then disposes, while the system path calls
                    // close.
                    DialogSystem.Instance.Close(this);
                    Dispose();
                });
            });            
        }

        /// <summary>
        /// Maps a system id to a bottom HUD button name and returns the world-space center of that
        /// button. Ids not listed fall back to IndexBtn.
        /// </summary>
        private Vector3 GetPos(int Sid)
        {
            string btnname = "IndexBtn";
            switch(Sid)
            {
                case 0:
                    btnname = "MartialBtn";
                    break;
                case 1:
                    btnname = "PakageBtn";
                    break;
                case 2:
                case 6:
                case 10:
                    btnname = "AttributBtn";
                    break;
                case 7:
                case 8:
                    btnname = "IndexBtn";
                    break;
                case 12:
                    btnname = "LeaderboardBtn";
                    break;
            }
            GameObject btn = GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/" + btnname);
            Vector3[] vts = new Vector3[4];
            // GetWorldCorners fills the corners in the order bottom-left, top-left, top-right,
            // bottom-right.
            btn.transform.GetComponent<RectTransform>().GetWorldCorners(vts);
            // y is the middle of the left edge and x the middle of the top edge, which together
            // give the center, e.g. corners (0,0), (0,100), (200,100) give (100,50).
            float y = vts[0].y + (vts[1].y - vts[0].y) / 2;
            float x = vts[1].x + (vts[2].x - vts[1].x) / 2;
            Vector3 v3 = new Vector3(x,y,vts[0].z);
            return v3;
        }

        /// <summary>
        /// Creates a LvUpDialog, shows it and returns the request; Init or InitSkill still has to
        /// be called on the view.
        /// </summary>
        public CreateViewRequest<LvUpDialog> Create()
        {
            CreateViewRequest<LvUpDialog> request = MonoView.Create<LvUpDialog>();
            request.View.Show();
            return request;
        }
    }
}
