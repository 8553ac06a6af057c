/*
 * Requests the player's VIP scene counts from the server and builds one VipSenceDetail row per
 * returned entry. Each entry's sid picks the scene config from StaticHttpData, and its count
 * becomes that row's clears for today.
 */
using UnityEngine;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using LitJson;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using System.Collections.Generic;


namespace Galletor.Hunter.View.Adventure
{
    public class VipSenceView : MonoBehaviour 
    {


        public GameObject SenceGrid;


        public void Show()
        {
            HTTP.JsonAct(
                "?act=Fight.showVipSence",
                null,
                ret =>
                {
                    List<JsonData> senceInfo1 = ret.data["senceCount"].asList();
                    for (int i = 0; i < senceInfo1.Count; ++i)
                    {
                        VipSenceVO info = Singleton<StaticHttpData>.Instance.GetVipSenceBySid((int)(senceInfo1[i]["sid"]));
                        // Rows are appended under SenceGrid; nothing here removes rows from an
                        // earlier Show.
                        GameObject senceItem = DisplayUtils.CreateUiToParent("GUI/Adventure/VipSenceItem", SenceGrid.transform);
                        senceItem.GetComponent<VipSenceDetail>().SetData(info, (int)(senceInfo1[i]["count"]));
                    }
                });
        }
    }
}
