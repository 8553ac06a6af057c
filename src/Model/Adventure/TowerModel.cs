/*
 * Singleton tower model that caches one TowerVO per tower id and tracks the server's current
 * tower. RequestMain fetches a tower's data, attaches its static TowerConfig and stores it under
 * the requested id, or under the current id when none is given. CurTowerVO stays null until a
 * RequestMain for the current tower has completed. RequestFight only passes the fight reply
 * through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
	public class TowerModel : Singleton<TowerModel>, IModel
	{
		public TowerModel ()
		{
			// -1 marks that no main response has been received yet.
			this.CurTowerId = -1;
			_towerVOs = new Dictionary<int, TowerVO> ();
		}

		public int CurTowerId { get; private set; }

		private Dictionary<int, TowerVO> _towerVOs;

		public TowerVO CurTowerVO {
			get { return GetTowerVO (CurTowerId); }
		}


		public TowerVO GetTowerVO (int towerId)
		{
			TowerVO vo = null;
			// Returns null when that tower has not been fetched.
			_towerVOs.TryGetValue (towerId, out vo);
			return vo;
		}

        public void RequestMain(Action callback, int towerId = -1)
        {
            WWWForm form = new WWWForm();
            if (towerId != -1)
            {
                form.AddField("towerId", towerId);
            } 
            HTTP.JsonAct("?act=Tower.main", form, delegate(GameResponse response)
               {
                   TowerVO vo = response.data.GetType<TowerVO>();
                   CurTowerId = vo.currTowerId;
                   // With no id given, the server's current tower is both the cache key and the
                   // config being looked up.
                   if (towerId == -1)
                   {
                       towerId = CurTowerId;
                   }
                   vo.TowerConfig = Singleton<StaticHttpData>.Instance.GetTower(towerId);
                   _towerVOs[towerId] = vo;
                   callback();
               });
        }

		public void RequestFight (Action<TowerFightVO> callback)
		{
			HTTP.JsonAct ("?act=Tower.fight", null, delegate(GameResponse response) {
				TowerFightVO vo = response.Data.GetType<TowerFightVO> ();
				callback (vo);
			});
		}
	}
}
