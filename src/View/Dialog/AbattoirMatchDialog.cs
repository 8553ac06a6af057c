/*
 * Shows a matchmaking countdown for either abattoir or manor fights and lets the team leader
 * cancel it. Init records the start time, resets the counter to 60 and uses the match type to pick
 * the title and the model that supplies the leader id. Update lowers the counter by the elapsed
 * TimeManager.NowServer time, refreshes the countdown and a random notice, and closes the dialog
 * once the counter reaches zero. CancelMath instead cancels through the same model chosen by type.
 */
using UnityEngine;

using Common = Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using UI = UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirMatchDialog")]
    public class AbattoirMatchDialog : DialogBase
    {
        public UI.Text SecondText;

        public UI.Text TipsText;

        public UI.Button CancelBtn;

        /// <summary>
        /// Counts down in whole TimeManager.NowServer units. Init resets it to 60, which matches
        /// the value Awake shows first.
        /// </summary>
        private int _second = 60;

        private int _localtime = 0;

        protected override void Awake()
        {
            var path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_quxiaopipei");
            CachedTransform.Find("canel_btn/Image").GetComponent<UI.Image>().sprite = Resources.Load<Sprite>(path);

            SecondText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Abattoir", "match", 60);

        }
        
        /// <summary>
        /// Set by Init and read by CancelMath, so both route to the same model.
        /// </summary>
        private MathDlgType type;
        public enum MathDlgType
        {
            Abattoir,
            ManorFight,
        }
        public void Init(MathDlgType type)
        {
            _localtime = TimeManager.NowServer;
            _second = 60;
            this.type = type;
            string id = string.Empty;
            switch (type)
            {
                case MathDlgType.Abattoir:
                    CachedTransform.FindChild("TopName/name").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "title");
                    id = Singleton<AbattoirModel>.Instance.GetLeaderId().ToString();
                    break;
                case MathDlgType.ManorFight:
                    CachedTransform.FindChild("TopName/name").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "ManorName");
                    id = Singleton<SocietyManorModel>.Instance.GetLeaderId().ToString();
                    break;

            }
            // Only the leader sees the cancel button. Listeners are cleared first, so repeated
            // Init calls keep a single handler.
            if (id == Singleton<UserModel>.Instance.Uid)
            {
                CancelBtn.gameObject.SetActive(true);
                CancelBtn.onClick.RemoveAllListeners();
                CancelBtn.onClick.AddListener(CancelMath);
            }
            else
            {
                CancelBtn.gameObject.SetActive(false);
            }
        }



        void CancelMath()
        {
            switch (type)
            {
                case MathDlgType.Abattoir:
                    Singleton<AbattoirModel>.Instance.CancelMatch();
                    break;
                case MathDlgType.ManorFight:
                    Singleton<SocietyManorModel>.Instance.CancelMatch();
                    break;

            }

            close();

        }


        protected void Update()
        {
            // The counter changes only after at least one unit has passed, and it drops by the
            // whole gap: _localtime 100 and NowServer 103 take it from 60 to 57 in one step. A
            // long gap can push it below zero.
            if (_second > 0 && TimeManager.NowServer - _localtime >= 1)
            {
                _second -= TimeManager.NowServer - _localtime;
                _localtime = TimeManager.NowServer;

                SecondText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Abattoir", "match", _second);
                var notice = StaticHttpData.Instance.GetRandomNoticeByType(5);
                TipsText.text = notice;
            }
            if (_second <= 0)
            {
                close();
            }
        }



    }
}
