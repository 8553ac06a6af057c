/*
 * Shows the abattoir score ranking dialog. The caller passes the current user's own entry, which
 * fills the fixed UserRank row. A request with start 1 and end 20 then fills Grid with one detail
 * row per member the server returns. Awake sets the two title texts from the language system.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.Vip;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirRankDlg")]
    public class AbattoirRankDlg : DialogBase
    {
        public GameObject Grid;
        public AbattoirRankDetail UserRank;
        
        AbattoirMemberVO[] _ranklist;

        public void Init(AbattoirMemberVO Userinfo)
        {
            // The false flag marks the user's own row, while the rows built in SetGrid pass true.
            UserRank.Init(Userinfo,false);

            WWWForm from = new WWWForm();
            from.AddField("start", 1);
            from.AddField("end", 20);
            HTTP.JsonAct("?act=Abattoir.getRankList", from, (GameResponse ret) =>
            {
                // The callback replaces _ranklist and builds the rows. SetGrid never clears Grid
                // first, so rows from an earlier Init call stay in place.
                _ranklist = ret.data["list"].GetType<AbattoirMemberVO[]>();
                SetGrid();
            });
        }
        private void SetGrid()
        {
            for (int i = 0; i < _ranklist.Length; i++)
            {
                // Each entry gets a new detail prefab parented under Grid, in the same order as
                // the server list.
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Adventure/Abattoir/AbattoirRankDetail", Grid.transform);
                AbattoirRankDetail at = go.GetComponent<AbattoirRankDetail>();
                at.Init(_ranklist[i],true);
            }
        }
 
        override protected void Awake()
        {
            transform.FindChild("Titles").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "abattoirRankTitle");
            transform.FindChild("TopName/name").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "RankDlgTitle");
        }
    }
}
