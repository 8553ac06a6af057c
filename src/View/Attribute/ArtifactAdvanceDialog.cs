/*
 * Shows a popup after an artifact advances. Init looks up the artifact and the one whose id is one
 * lower, shows the new artifact's name image and the military power of both, and schedules the
 * dialog to close after 5. A chain of TimeManager alarms counts a label down from 5 once per
 * server second. The artifact with id minus one must exist in the static data, because its power
 * is read directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/AdvanceDialog")]
    public class ArtifactAdvanceDialog : DialogBase
    {
        public Image ArtifactNameImg;
        public ImgStrView BattleNumISV;
        public Text CountDownText;

        /// <summary>
        /// RegisterAlarm unregisters this before scheduling a new one, so only one countdown alarm
        /// is pending at a time.
        /// </summary>
        private Alarm _alarm;
        private int countdownTime = 0;
        private ArtifactVO artifactInfo;

        public void Init(int artifactId)
        {
            artifactInfo = Singleton<StaticHttpData>.Instance.GetArtifact(artifactId);
            ArtifactVO preArtInfo = Singleton<StaticHttpData>.Instance.GetArtifact(artifactId - 1);

            string artifactNamePath = ResourceManager.GetPath(false, true, "Artifact/name_" + artifactInfo.sid);
            ArtifactNameImg.sprite = Resources.Load<Sprite>(artifactNamePath);
            BattleNumISV.SetValue(preArtInfo.MilitaryPower, false, ImgStrView.PivotType.Left);
            BattleNumISV.SetValue(artifactInfo.MilitaryPower, true, ImgStrView.PivotType.Left);

            countdownTime = 5;
            // The close delay matches the starting count of 5.
            M6Main.Instance.DelayExecute(5, close);

            RegisterAlarm();
        }

        /// <summary>
        /// Each call shows the current count and schedules an alarm at the next whole server
        /// second, in milliseconds. The alarm decrements the count and calls this method again. The
        /// label shows 5, 4, 3, 2 and 1; at 0 the method returns before writing, so 1 stays on
        /// screen.
        /// </summary>
        private void RegisterAlarm()
        {
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }
            if (countdownTime < 1)
                return;
            CountDownText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "jump countdown", countdownTime);
            _alarm = new Alarm((TimeManager.NowServer + 1) * 1000L, () =>
                {
                    countdownTime--;
                    RegisterAlarm();
                });
            TimeManager.Instance.RegisterAlarm(_alarm);
        }

        protected override void Awake()
        {
            base.Awake();
            // Static labels and images are set once when the dialog is created, independent of
            // Init.
            CachedTransform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("artifact", "AdvanceDlg");
            string batterNumPath = ResourceManager.GetPath(false, true, "Attribute/zhanlitisheng");
            CachedTransform.Find("BattleNumimg").GetComponent<Image>().sprite = Resources.Load<Sprite>(batterNumPath);
        }
    }
}
