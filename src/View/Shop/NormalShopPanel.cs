/*
 * Shows the exchange-shop goods list. Init fetches the goods from the server at most once per 60
 * units of server time and rebuilds the grid under SpecialItemMask. Each goods entry whose static
 * exchange-shop record has type 1 becomes a SpecialItem row with its remaining count. Awake caches
 * the transform, and the response callback uses that cached transform for every lookup.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
    public class NormalShopPanel : SubNormalShopPanel
    {
        /// <summary>
        /// Set in Awake and read inside the HTTP callback, so Awake must have run before a response
        /// arrives.
        /// </summary>
        private Transform _cachedTf;

        private int _dataTime;

        public NormalShopPanel()
        {
        }

        public override void Init()
        {
            // A _dataTime of 0 means no data has been loaded yet. For example, after a load at
            // server time 1000, a call at 1059 returns early and a call at 1060 fetches again.
            if (_dataTime !=0 && TimeManager.NowServer - _dataTime < 60)
            {
                return;
            }

            HTTP.JsonAct("?act=ExcShop.main", null, ret =>
            {
                // The timestamp is only stored when a response arrives, so failed or pending
                // requests do not start the throttle.
                _dataTime = TimeManager.NowServer;

                _cachedTf.FindChild("TopTips/Text").GetComponent<Text>().text = StaticHttpData.Instance.GetRandomNoticeByType(1);
                _cachedTf.FindChild("Buttom")        .gameObject.SetActive(false);
                _cachedTf.FindChild("TopInfo")       .gameObject.SetActive(false);
                _cachedTf.FindChild("SpecialItemMask").gameObject.SetActive(true);
                Transform parent = _cachedTf.FindChild("SpecialItemMask/Rect/Grid");
                List<JsonData> goodsList = ret.data["goodsList"].asList();
                CreateExcItem(parent, goodsList);
            });
        }

        private void CreateExcItem(Transform parent, List<JsonData> goodsList)
        {
            // Existing rows are destroyed first, so a refetch replaces the grid instead of
            // appending duplicates.
            DisplayUtils.DestoryAllChildren(parent);

            int type = 1;
            for (int i = 0; i < goodsList.Count; i++)
            {
                ExcShopVO excShopItem = StaticHttpData.Instance.GetExcShopBySid((int)goodsList[i]["id"]);
                // Goods whose static record type is not 1 are skipped and produce no row.
                if (excShopItem.type != type)
                {
                    continue;
                }

                int excLeftNum = (int)goodsList[i]["remainNum"];
                GameObject item = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", parent);
                item.GetComponent<ShopItemDetail>().SetExcItemInfo(excShopItem, Controller.Shop.ShopController.ShopType.Shop, excLeftNum);
            }
        }

        void Awake()
        {
            _cachedTf = base.transform;
        }
    }
}
