/*
 * Fetches the player's god stones from the server and sorts them by id. It then places one
 * GodSacrificeItem per entry on a circle under GodSacrificeGo. Each item gets the static data for
 * its id and its exp from the response.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Martial
{
    public class GodSacrificeView :MonoBehaviour
    {
        public GameObject GodSacrificeGo;
        private List<JsonData> GodSacrificeList;

        public void Init()
        {
            HTTP.JsonAct("?act=Equip.getSacrifice", null, (ret) => 
            {
                GodSacrificeList = ret.data["list"].asList();
                //排序
                GodSacrificeList.Sort((data1, data2) => (int) data1["id"] - (int) data2["id"]);
                SetSacrificeIcon();
            }, true);
        }

        private void SetSacrificeIcon()
        {
            for (int i = 0; i < GodSacrificeList.Count; i++)
            {
                // Entries sit 45 degrees apart on a radius of 210, starting at the top and running
                // clockwise because x uses sine and y uses cosine. For example, i = 0 lands at (0,
                // 210) and i = 2 at (210, 0). A ninth entry would land on the first one's spot.
                float c = (float)Math.Cos(i * (Math.PI / 4)) * 210;
                float s = (float)Math.Sin(i * (Math.PI / 4)) * 210;
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Martial/GodStoneGO", GodSacrificeGo.transform);
                go.transform.localPosition = new Vector3(s, c);
                var info = Singleton<StaticHttpData>.Instance.GetGodSacrificeById((int)GodSacrificeList[i]["id"]);
                go.GetComponent<GodSacrificeItem>().SetGodStone(info, (int)GodSacrificeList[i]["exp"]);
            }
        }
    }
}
