/*
 * Shows one row of a manor's society ranking inside ManorDetailDialog. Init shows the rank, the
 * society's level and name, and its score. The detail button opens the score breakdown for that
 * society in this manor.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Society
{
    public class ManorDlgRankDetail : MonoBehaviour
    {
        public Text RankText;
        public Text SocietyNameText;
        public Text ScoreText;
        public Button DetailBtn;

        private JsonData _societyDetail;
        private int _sid;

        public void Init(JsonData data, int sid)
        {
            _societyDetail = data;
            _sid = sid;

            string path = ResourceManager.GetPath(false, true, "Society/zi_xiangxi");
            DetailBtn.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            // First place shows the RankImg badge instead of the number. Every other rank shows
            // its number as text and hides the badge.
            if ((int)data["rank"] == 1)
            {
                RankText.gameObject.SetActive(false);
                transform.FindChild("RankImg").gameObject.SetActive(true);
            }
            else
            {
                RankText.text = data["rank"].GetType<string>();
                transform.FindChild("RankImg").gameObject.SetActive(false);
            }
            // A level of 5 and the name "Wolves" produce "Lv.5 [Wolves]".
            SocietyNameText.text = string.Format("Lv.{0} [{1}]", _societyDetail["level"], _societyDetail["sociatyName"]);
            // The raw score is appended directly after the localized "score" label.
            ScoreText.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "score") + _societyDetail["score"];

            DetailBtn.onClick.RemoveAllListeners();
            DetailBtn.onClick.AddListener(DetailBtnClick);
        }

        private void DetailBtnClick()
        {
            // The button passes four values: the manor sid, the society id, the society name and
            // its "teamNums" count. Every one of these JSON fields must be present, or the casts
            // fail.
            DialogSystem.Instance.ShowManorScoreDetail(_sid, (int)_societyDetail["sociatyId"], _societyDetail["sociatyName"].GetType<string>(), (int)_societyDetail["teamNums"]);
        }
    }
}
