/*
 * Owns the current battle map and the units on it. Load swaps the map prefab and installs that
 * map's lightmaps. SpawnUnit creates units under a shared "Units" root, places them at random
 * inside their camp's spawn box and registers them by pid. RemoveUnit unregisters a unit at once
 * but destroys it after a delay. The unit is kept in a second list so that Clear can destroy it
 * early. Load must run before SpawnUnit, because spawn points are looked up under the loaded map
 * root.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Movements;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model;

namespace Galletor.Hunter.Combat.Maps
{
	public class Map : MonoBehaviour
	{
		readonly Dictionary<string, Unit> mUnits = new Dictionary<string, Unit>();
		readonly List<Unit> mUnitsToBeDestroyed = new List<Unit>();
		Transform mUnitRoot;
		Transform mMapRoot;

		/// <summary>
		/// Destroys registered units and units waiting for delayed destruction. Units that are
		/// already destroyed compare equal to null in Unity, and the filter skips them.
		/// </summary>
		public void Clear()
		{
			foreach (var unit in mUnits)
			{
				Destroy(unit.Value.GameObject);
			}
			mUnits.Clear();
			foreach (var unit in mUnitsToBeDestroyed.Where(unit => unit != null))
			{
				Destroy(unit.GameObject);
			}
			mUnitsToBeDestroyed.Clear();
		}

		/// <summary>
		/// Returns a copy, so callers can spawn or remove units while they loop over the result.
		/// </summary>
		public Unit[] GetAllUnits()
		{
			return mUnits.Values.ToArray();
		}

		public Unit GetUnitById(string id)
		{
			if (id == null) return null;
			Unit unit;
			mUnits.TryGetValue(id, out unit);
			return unit;
		}

	    /// <summary>
	    /// Any previous map is destroyed before the new prefab is placed at the origin under this
	    /// object. The scene's lightmaps are then replaced with that map's pair of far textures.
	    /// </summary>
	    public void Load(int stageId)
		{
			if (mMapRoot != null)
			{
				Destroy(mMapRoot.gameObject);
			}
			//地图
			var name = getMapNameById(stageId);
			var mapPrefab = Resources.Load<GameObject>("Prefabs/Maps/" + name);
			mMapRoot = ((GameObject) Instantiate(mapPrefab, Vector3.zero, Quaternion.identity)).transform;
			mMapRoot.position = Vector3.zero;
			mMapRoot.SetParent(this.transform, false);
			mMapRoot.name = name;
			//END

			LightmapSettings.lightmaps = getMapLightmap(name);
		}

		/// <summary>
		/// The unit disappears from id lookups at once, while its object remains until the delay
		/// runs out.
		/// </summary>
		public void RemoveUnit(Unit unit, float destroyDelay)
		{
			mUnits.Remove(unit.Properties.Id);
			mUnitsToBeDestroyed.Add(unit);
			Destroy(unit.GameObject, destroyDelay);
		}

		/// <summary>
		/// The object is parented with world position kept, so the random spawn point stays as
		/// computed. A second unit with the same pid makes Dictionary.Add throw.
		/// </summary>
		public void SpawnUnit(UnitInfo unitInfo)
		{
			var obj = new GameObject(unitInfo.pid);
			var unit = obj.AddComponent<Unit>();
			unit.Transform.position = getSpawnPosition(unitInfo);
			//把unit挂到根节点，这样unit移动的时候侯战者对象不移动
			unit.Transform.SetParent(mUnitRoot, true);

			unit.Initialize(unitInfo, false);
			unit.GameObject.AddComponent<FadeExposureOnBirth>();
			unit.GameObject.AddComponent<FadeAlphaOnDead>();
			mUnits.Add(unitInfo.pid, unit);

			//初始化翅膀
			if(unitInfo.eternal != 0){
				ArtifactVO vo =  Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.eternal);
				unit.Equipments.InitializeWing(vo,unit);
			}

			//初始化武器
			if(unitInfo.likewise != 0){
				ArtifactVO vo = Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.likewise);
				// The weapon quality comes from the weaponId item's quality, or is 0 when no
				// weaponId is given.
				int qulity = unitInfo.weaponId == 0 ? 0 
					: Singleton<StaticHttpData>.Instance.GetItem(unitInfo.weaponId).quality;
				unit.Equipments.InitializeWeapon(new EquipmentInfo(vo, qulity),unit);
			}
				
			//BOSS出生光圈
			if (unitInfo.type2 == 3) {
			DisplayUtils.CreateUiToParent ("VFX/boss", obj.transform);
			}

			//战神金身之光
			if (unitInfo.IsGodHead )
			{
				var glodLight = DisplayUtils.CreateUiToParent ("VFX/u_glodsmoke", obj.transform);
				glodLight.transform.localPosition = new Vector3 (0.16f, -0.3f, 0.5f);
				glodLight.transform.localRotation = Quaternion.Euler (270, 0, 0);
			}

			//自己增加光效
			if (unitInfo.IsPlayer && unitInfo.type2 == 1)
			{
				var goldEffect = DisplayUtils.CreateUiToParent ("VFX/u_rf", obj.transform);
				goldEffect.name = "GoldEffect";
				goldEffect.transform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
				goldEffect.transform.localPosition = new Vector3 (0f, 3.1f, 0f);		
				DisplayUtils.SetGameObjectLayer(goldEffect,0);
			}

			// A non-zero sex from the info is applied after Initialize and overrides the unit's
			// value.
			if (unitInfo.sex != 0) {
				unit.Properties.Sex = (Sex)unitInfo.sex;
			}
		}
			
		protected void Awake()
		{
			mUnitRoot = new GameObject("Units").transform;
			mUnitRoot.SetParent(this.transform, false);
		}

		/// <summary>
		/// Expects exactly two far lightmaps per map, at Lightmaps/&lt;name&gt;/LightmapFar-0 and
		/// -1.
		/// </summary>
		LightmapData[] getMapLightmap(string id)
		{
			LightmapData[] LightmapDatas = new LightmapData[2]
			{
				new LightmapData(){ lightmapFar= Resources.Load<Texture2D>(string.Format("Lightmaps/{0}/LightmapFar-0", id))},
				new LightmapData(){ lightmapFar= Resources.Load<Texture2D>(string.Format("Lightmaps/{0}/LightmapFar-1", id))}
			};
			return LightmapDatas;
		}

	    /// <summary>
	    /// Picks a random x and z inside the camp's box collider bounds, with y set to 0. For camp
	    /// 2 it looks for "SpawnPoints/Camp_2/SpawnRange_1". When that child is missing, it falls
	    /// back to the world origin.
	    /// </summary>
	    Vector3 getSpawnPosition(UnitInfo info)
	    {
	        var range = mMapRoot.Find(string.Format("SpawnPoints/Camp_{0}/SpawnRange_1", info.camp));
	        if (range == null) return Vector3.zero;
	        var box = range.GetComponent<BoxCollider>();
	        var x = UnityEngine.Random.Range(box.bounds.min.x, box.bounds.max.x);
	        var z = UnityEngine.Random.Range(box.bounds.min.z, box.bounds.max.z);
	        return new Vector3(x, 0, z);
	    }

	    static string getMapNameById(int stageId)
	    {
			SenceVO sceneTable	 = Singleton<StaticHttpData>.Instance.GetSence(stageId);
			if (sceneTable == null) {
				// Used when the stage has no scene record.
				return "scene_01";
			}
			return sceneTable.scene_id;
	    }
	}
}
