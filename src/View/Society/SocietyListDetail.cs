/*
 * Fills one row of the society list with the name, level, member count out of 100 and fight value,
 * and sets which of three controls it shows: apply, join, or an already-applied marker.
 * InitSociety stores the VO and calls SetButton, which decides using the player's level and the
 * VO's needApply and isApply flags. Both actions confirm through an affirm dialog and post the
 * society id to Sociaty.apply. Applying then marks the row as applied locally and runs SetButton
 * again, while joining asks SocietyController to fetch society info again.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Society
{
    /// <summary>
    /// 宗会列表中的详细信息
    /// </summary>
    public class SocietyListDetail : MonoBehaviour
    {
        public Text SocietyName;
        public Text SocietyLv;
        public Text SocietyMember;

        public Text needApplyText;

        public Text LevelLimitText;

        public Button ApplyBtn;

        public Button AddBtn;
        public GameObject hasApplyBtn;

        public ImgStrView ISV_Battle;

        /// <summary>
        /// Set by InitSociety and read by SetButton and both click handlers, so InitSociety must
        /// run first.
        /// </summary>
        private SocietyVO SocietyInfo;

        public void InitSociety(SocietyVO _info)
        {
            SocietyInfo = _info;
            SocietyName.text = string.Format("[{0}]", SocietyInfo.name);
            SocietyLv.text = string.Format("LV{0}", SocietyInfo.level);
            SocietyMember.text = SocietyInfo.memberNum + "/100";
            ISV_Battle.SetValue(SocietyInfo.fightVal, false, ImgStrView.PivotType.Left);
            SetButton();
        }

        private void SetButton()
        {
            // Below level 30 the row shows a greyed, non-interactable apply button and returns
            // before any listener is wired, so needApply and isApply are never consulted.
            if (UserModel.Instance.Level < 30)
            {
                ApplyBtn.gameObject.SetActive(true);
                hasApplyBtn.gameObject.SetActive(false);
                AddBtn.gameObject.SetActive(false);
                // The level limit text is tinted only in this branch; nothing here resets its
                // color.
                LevelLimitText.color = new Color(0.89f, 0.08f, 0.0f);
                Material m = (Material)Resources.Load("Materials/Grey Material");
                ApplyBtn.GetComponent<Image>().material = m;
                ApplyBtn.transform.FindChild("Image").GetComponent<Image>().material = m;
                ApplyBtn.interactable = false;
                return;
            }
            // needApply 0 swaps in the join button. needApply 1 changes only the text and leaves
            // the buttons as the prefab or an earlier call left them. Any other value changes
            // neither the text nor the buttons.
            if (SocietyInfo.needApply == 0)
            {
                ApplyBtn.gameObject.SetActive(false);
                hasApplyBtn.gameObject.SetActive(false);
                AddBtn.gameObject.SetActive(true);
                needApplyText.text = LanguageSystem.Instance.getText("SocietyListDetail", "not_needApply");
            }
            else if (SocietyInfo.needApply == 1)
            {
                needApplyText.text = LanguageSystem.Instance.getText("SocietyListDetail", "needApply");
            }

            // isApply 1 overrides the visibility set above and shows only the applied marker;
            // listeners are not rewired because both buttons are hidden.
            if(SocietyInfo.isApply == 1)
            {
                ApplyBtn.gameObject.SetActive(false);
                hasApplyBtn.gameObject.SetActive(true);
                AddBtn.gameObject.SetActive(false);
            }
            else
            {
                // Listeners are cleared before adding because InitSociety can be called again on
                // the same row.
                ApplyBtn.onClick.RemoveAllListeners();
                ApplyBtn.onClick.AddListener(ApplySociety);
                AddBtn.onClick.RemoveAllListeners();
                AddBtn.onClick.AddListener(AddSociety);
            }
        }

        private void ApplySociety()
        {
            string txt = LanguageSystem.Instance.getReplaceTxt("SocietyListDetail", "apply_confirm", new object[] { SocietyInfo.name });
            // The request is sent only after the player confirms in the affirm dialog.
            DialogSystem.Instance.ShowAffirmDialog(txt, LanguageSystem.Instance.getText("SocietyListDetail", "apply_society"), () =>
            {
                WWWForm form = new WWWForm();
                form.AddField("sociatyId", SocietyInfo.sociatyId.ToString());
                HTTP.JsonAct("?act=Sociaty.apply", form, ret =>
                {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyListDetail", "apply_success"));
                    // The local flag is set so that SetButton switches this row to the applied
                    // marker without reloading the list.
                    SocietyInfo.isApply = 1;
                    SetButton();
                });
            });
        }

        private void AddSociety()
        {
            string txt = LanguageSystem.Instance.getReplaceTxt("SocietyListDetail", "apply_confirm2", new object[] { SocietyInfo.name });
            DialogSystem.Instance.ShowAffirmDialog(txt, LanguageSystem.Instance.getText("SocietyListDetail", "join_society"), () =>
            {
                WWWForm form = new WWWForm();
                form.AddField("sociatyId", SocietyInfo.sociatyId.ToString());
                // This uses the same endpoint as ApplySociety, but the row itself is not updated;
                // a fresh fetch of society info follows instead.
                HTTP.JsonAct("?act=Sociaty.apply", form, ret =>
                {
                    SocietyController.Instance.GetSocietyInfo();
                });
            });
        }

        void Awake()
        {
            // The condition label is set once in Awake, independently of InitSociety.
            transform.FindChild("ConditionLv").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyListDetail", "conditionLv");
        }
    }
}
