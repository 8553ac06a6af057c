/*
 * Top-level guild manor screen that switches between three children: the map, the team list and
 * the player's own team. Init shows only the map, binds the rules button, and asks
 * SocietyManorModel for map data. The data callback creates one map item per entry and shows the
 * held count against the total manor count. ShowTeamView picks the team list or the own-team panel
 * from the model's hasTeam flag, and SocietyManorMyTeam calls it when the player has no team.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Society;
using System.Collections.Generic;
using LitJson;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorView : MonoBehaviour
    {
        public Button RuleBtn;
        public Text HoldText;
        public GameObject ScrollGO;
        public GameObject MapGO;
        public SocietyManorTeamView TeamListGO;
        public SocietyManorMyTeam MyTeamGO;

        private SocietyManorModel _model;
        public void Init()
        {
            MapGO.gameObject.SetActive(true);
            TeamListGO.gameObject.SetActive(false);
            MyTeamGO.gameObject.SetActive(false);

            RuleBtn.onClick.RemoveAllListeners();
            RuleBtn.onClick.AddListener(() => 
            {
                DialogSystem.Instance.ShowLogScrollDialog(Singleton<LanguageSystem>.Instance.getText("SocietyManor", "rule"), Singleton<LanguageSystem>.Instance.getText("SocietyManor", "ruleTitle"));
            });

            // The callback receives one JsonData entry per manor and the number of manors held.
            _model.InitManorMap((List<JsonData> infoList, int holdnum) => 
            {
                CreateMap(infoList);
                HoldText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyManor", "holdNum", holdnum, Singleton<StaticHttpData>.Instance.GetManorCount());
            });
        }
        private void CreateMap(List<JsonData> infoList)
        {
            // Each entry's sid looks up the static manor record that gives the marker's position,
            // level and name.
            foreach (JsonData info in infoList)
            {
                GameObject InfoGo = DisplayUtils.CreateUiToParent("GUI/Society/Manor/SocietyManorItem", ScrollGO.transform);
                SocietyManorVO manorVO = Singleton<StaticHttpData>.Instance.GetSocietyManorBySid((int)info["sid"]);
                InfoGo.GetComponent<SocietyManorItem>().Init(info, manorVO);
            }
        }
        /// <summary>
        /// After this call exactly one of the two team panels is active. MapGO is left as it is.
        /// </summary>
        public void ShowTeamView(int Sid)
        {
            if (!_model.hasTeam)
            {
                TeamListGO.gameObject.SetActive(true);
                MyTeamGO.gameObject.SetActive(false);

                TeamListGO.Init(Sid);
            }
            else
            {
                TeamListGO.gameObject.SetActive(false);
                MyTeamGO.gameObject.SetActive(true);

                MyTeamGO.Init();
            }
        }

        private void Awake()
        {
            transform.FindChild("MainView/TopInfo/TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "tips");
            string assetName = ResourceManager.GetPath(false, true, "Society/zi_guize");
            RuleBtn.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(assetName);

            // _model is assigned here, so Init and ShowTeamView depend on Awake having run.
            _model = Singleton<SocietyManorModel>.Instance;
        }
    }
}
