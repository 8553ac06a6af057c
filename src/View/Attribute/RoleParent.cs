/*
 * Builds and shows 3D preview characters under this object's transform. It caches one model per
 * sex slot plus two godhead variants, and tracks the one on display in _cuerRole. ShowRole takes a
 * cached model or builds one through CreateRole, refreshes its wing and weapon through
 * InitWingAndWeapon, can slide the old and new models across, and toggles a shared "u_rf" effect
 * child. While a role is current, FixedUpdate calls PlayAttack every five seconds of unscaled time
 * to replay the attack animation and the stored weapon effect. RoleRotate on each model reaches
 * InvokeCallback after a click, and Awake must run first because it caches _roleParentTf.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Galletor.Hunter.Combat.ActionPlayers;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
	public class RoleParent:MonoBehaviour
	{
		/// <summary>
		/// Cached per-slot models: null until CreateRole builds them, after which they are only
		/// toggled active and reused.
		/// </summary>
		private GameObject _man;
		private GameObject _woman;
		private GameObject _barbarian;
		/// <summary>
		/// Godhead models built lazily by CreateGodGead and shown only through ShowGodHead.
		/// </summary>
		private GameObject _godheadman;
		private GameObject _godheadwoman;
		private Transform _roleParentTf;

		/// <summary>
		/// Click action set by SetUserClick, cleared by DestoryCallback and run by InvokeCallback.
		/// </summary>
		private Action callback;
		
		/// <summary>
		/// Role currently shown by ShowRole; HideRole sets it to null, which stops FixedUpdate's
		/// attack timer.
		/// </summary>
		private GameObject _cuerRole;
		/// <summary>
		/// Effect id played by PlayAttack; every CreateRole, InitWingAndWeapon and CreateGodGead
		/// call overwrites it.
		/// </summary>
		private string _curEffectId;

		/// <summary>
		/// Unscaled time after which FixedUpdate plays the next attack; each show or attack pushes
		/// it 5 seconds ahead.
		/// </summary>
		private float _nextShowTime;
		/// <summary>
		/// 显示角色
		/// </summary>
		/// <param name="sex">性别</param>
		/// <param name="eternal">化神id</param>
		/// <param name="likewise">飞升id</param>
		/// <param name="weaponId">武器id</param>
		/// <param name="inactiveOther">是否隐藏其他性别角色</param>
		/// <param name="tween">是否带切换动画</param>
		/// <param name="showEffect">是否显示特效</param>
		public void ShowRole(int sex,int eternal,int likewise,int weaponId,bool inactiveOther, bool tween,bool showEffect)
		{
			// otherObj is always the previously current role whatever the sex; sex 1 picks the man
			// slot, 2 the woman slot and any other value the barbarian slot.
			GameObject obj,otherObj;
			if(sex ==1)
			{
				obj = _man;
				otherObj = _cuerRole;
			}else if(sex == 2)
			{
				obj = _woman;
				otherObj = _cuerRole;
			}else
			{
				obj = _barbarian;
				otherObj = _cuerRole;
			}
			
			// A missing model is built with its equipment already applied; an existing one only
			// gets its wing and weapon refreshed for the new ids.
			if(null == obj)
			{
				obj = CreateRole(sex,eternal,likewise,weaponId);
			}else
			{
				InitWingAndWeapon(obj,sex,eternal,likewise,weaponId);
			}
			
			// When the same slot is shown again, otherObj equals obj, so it is hidden here and
			// reactivated just below.
			if(inactiveOther && null != otherObj)
				otherObj.SetActive(false);
		
			_cuerRole = obj;
			_cuerRole.SetActive(true);
			// Resets any yaw left from RoleRotate dragging to the same 160 degrees CreateRole
			// uses.
			_cuerRole.transform.rotation = Quaternion.Euler(0, 160f, 0);

			// Godhead previews are hidden so they never overlap a normal role.
			if (_godheadman != null)
				_godheadman.gameObject.SetActive(false);
			if (_godheadwoman != null)
				_godheadwoman.gameObject.SetActive(false);

			// The old role is snapped to x 0 and slid to x -16 while the new one enters from x 16
			// to 0 over one second, and PlayAttack fires on arrival; both branches push the next
			// automatic attack 5 seconds out.
			if (tween && otherObj!=null)
			{
				otherObj.transform.localPosition = new Vector3(0f,otherObj.transform.localPosition.y,otherObj.transform.localPosition.z);
				otherObj.transform.DOLocalMoveX(-16f, 1f);

				_cuerRole.transform.localPosition = new Vector3(16f,_cuerRole.transform.localPosition.y,_cuerRole.transform.localPosition.z);
				_cuerRole.transform.DOLocalMoveX(0f,1f).OnComplete(PlayAttack);
				_nextShowTime = Time.unscaledTime + 5f;
			}else
			{
				_nextShowTime = Time.unscaledTime + 5f;
			}

			if(showEffect)
			{
				GameObject effect;
				// The effect is a single child named u_rf, created once by createEffect and
				// afterwards found by name to reuse or hide.
				if(_roleParentTf.transform.FindChild("u_rf")!=null)
				{
					effect = _roleParentTf.transform.FindChild("u_rf").gameObject;	
				}else
				{
					effect = createEffect(_roleParentTf.gameObject,sex);
				}
				
				effect.gameObject.SetActive(true);
				effect.transform.localPosition = new Vector3(0f,1.2f,9f);
			}else
			{
				if(_roleParentTf.transform.FindChild("u_rf")!=null)
					_roleParentTf.transform.FindChild("u_rf").gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// 隐藏角色
		/// </summary>
		public void HideRole()
		{
			if (null != _man)
				_man.SetActive(false);

			if (null != _woman)
				_woman.SetActive(false);

			if (_barbarian != null)
				_barbarian.SetActive(false);

			_cuerRole = null;
		}

		public void SetUserClick(Action showUserInfo)
		{
			callback = showUserInfo;
		}

		public void DestoryCallback()
		{
			callback = null;
		}

		/// <summary>
		/// Runs the action only if it is set and one of the three normal models is active in the
		/// hierarchy, so godhead previews and hidden roles do not trigger it.
		/// </summary>
		public void InvokeCallback()
		{
			if (callback != null && ((_man != null && _man.activeInHierarchy) || (_woman != null && _woman.activeInHierarchy) || (_barbarian != null && _barbarian.activeInHierarchy)))
				callback.Invoke();
		}

		/// <summary>
		/// 活动流光颜色
		/// </summary>
		/// <param name="color"></param>
		public void ChangeLightColor(Color color)
		{
			// Looks for the body mesh under Model/warrior, then Model/woman, and returns without
			// change if neither exists.
			string ss = string.Empty;
		
			if(_cuerRole.transform.FindChild("Model/warrior")!=null)
			{
				ss = "Model/warrior";
			}else if(_cuerRole.transform.FindChild("Model/woman")!=null)
			{
				ss = "Model/woman";
			}else
			{return;}
		
			// Renderer.materials yields this renderer's own material instances, so the colour
			// change stays on this model.
			Material [] mts = _cuerRole.transform.FindChild(ss).GetComponent<SkinnedMeshRenderer>().materials;
			for (int i = 0; i < mts.Length; i++)
			{
				mts[i].SetColor("_FluidColor",color);
			}

		}

		private void FixedUpdate()
		{
			// Unscaled time keeps the idle attack loop running even when the game's time scale is
			// changed.
			if (_cuerRole == null)
				return;

			if (Time.unscaledTime > _nextShowTime)
				PlayAttack();
		}

		private void PlayAttack()
		{
			// Unity's null check also treats a destroyed model as missing; this method is also the
			// tween's completion handler.
			if (!_cuerRole)
				return;
			var roleAni = _cuerRole.GetComponent<UnitAnimation>();
			roleAni.PlayAttack();
			_cuerRole.GetComponent<Unit>().Effect.Play(_curEffectId);
			_nextShowTime = Time.unscaledTime + 5f;
		}
		/// <summary>
		/// 初始化翅膀和武器
		/// </summary>
		/// <param name="role"></param>
		/// <param name="sex"></param>
		/// <param name="eternal"></param>
		/// <param name="likewise"></param>
		/// <param name="weaponId"></param>
		private void InitWingAndWeapon(GameObject role,int sex,int eternal,int likewise,int weaponId)
		{
			Unit u = role.GetComponent<Unit>();
			
			// eternal -1 yields a fresh level-10 artifact, any other value is looked up by id.
			ArtifactVO arti = eternal ==-1? new ArtifactVO(){level = 10}:Singleton<StaticHttpData>.Instance.GetArtifact(eternal);
			u.Equipments.InitializeWing(arti,u);

			// The weapon artifact is looked up by likewise, while the level-10 default is still
			// chosen by eternal.
			ArtifactVO art = eternal ==-1? new ArtifactVO(){level = 10}: Singleton<StaticHttpData>.Instance.GetArtifact(likewise);
			// weaponId 0 gives quality 0 without a lookup; the quality together with sex selects
			// the effect id PlayAttack plays.
			int wpQuality = weaponId==0? 0: Singleton<StaticHttpData>.Instance.GetItem(weaponId).quality;
			u.Equipments.InitializeWeapon(new EquipmentInfo(art,wpQuality),u);
			
			_curEffectId = SpellDefault.GetWeaponEffect(sex,wpQuality);
		}

		private GameObject CreateRole(int sex,int eternal,int likewise,int weaponId)
		{
			// Sex 1, 2 and 3 give the type names man, woman and barbarian, which also name the
			// GameObject; other values leave the name empty.
			string t = string.Empty;
			if(sex ==1)
			{
				t = "man";
			}else if(sex == 2)
			{
				t = "woman";
			}else if(sex == 3)
			{
				t = "barbarian";
			}
			GameObject obj = new GameObject(t);
			Unit u = obj.AddComponent<Unit>();
			u.Transform.SetParent(_roleParentTf,true);
			// Preview units get fixed stats: camp 1, level 10, hp 100, plus the equipment ids
			// passed in.
			UnitInfo info = new UnitInfo();
			info.sex = sex;
			info.camp = 1;
			info.lv = 10;//等级
			info.type = t;
			info.hp = 100;//生命
			info.eternal = eternal;
			info.weaponId = weaponId;
			info.likewise = likewise;
			u.Initialize(info, true);
			// Wing and weapon setup repeats InitWingAndWeapon's rules, reading the ids from info.
			ArtifactVO arti = info.eternal ==-1? new ArtifactVO(){level = 10}:Singleton<StaticHttpData>.Instance.GetArtifact(info.eternal);
			u.Equipments.InitializeWing(arti,u);

			ArtifactVO art = info.eternal ==-1? new ArtifactVO(){level = 10}: Singleton<StaticHttpData>.Instance.GetArtifact(info.likewise);
			int wpQuality = info.weaponId==0? 0: Singleton<StaticHttpData>.Instance.GetItem(info.weaponId).quality;
			u.Equipments.InitializeWeapon(new EquipmentInfo(art,wpQuality),u);
			u.GetComponent<UnitAnimation>().PlayStand();//设置成待机动作
			
			// The world-position-keeping SetParent above is overridden here by an explicit local
			// position and rotation.
			obj.transform.localPosition = new Vector3(0f,-1.67f,12.31f);
			obj.transform.localRotation = Quaternion.Euler(0,160,0);
			
			// The capsule collider lets Unity deliver OnMouseDown to the RoleRotate added next.
			CapsuleCollider coll = obj.AddComponent<CapsuleCollider>();
			coll.center = new Vector3(0f,1.9f,0f);
			coll.radius = 1.38f;
			coll.height = 4.44f;
			obj.AddComponent<RoleRotate>();
			
			DisplayUtils.SetGameObjectLayer(obj,9);//设置层为渲染3d
			_curEffectId = SpellDefault.GetWeaponEffect(sex, wpQuality);
			// Storing the model in its slot lets later ShowRole calls reuse it instead of building
			// another.
			if(sex ==1)
			{
				_man  = obj;
			}else if(sex == 2)
			{
				_woman  = obj;
			}else if(sex == 3)
			{
				_barbarian = obj;
			}
			return obj;
		}
		
		private GameObject createEffect(GameObject parent,int sex)
		{
			// The VFX/u_rf instance is renamed to exactly u_rf so the FindChild lookups in
			// ShowRole and ShowGodHead find it.
			var _effectRoot = DisplayUtils.CreateUiToParent("VFX/u_rf",parent.transform);
			_effectRoot.name = "u_rf";
			_effectRoot.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
			_effectRoot.transform.localRotation = Quaternion.Euler(0,180,0);
			return _effectRoot;
		}

		void Awake()
		{
			// Cached here so every method parents models and looks up the effect under this same
			// transform.
			_roleParentTf = transform;
		}

		public void ShowGodHead(int sex, Vector3 pos)
		{
			// Sexes other than 1 and 2 fall back to 1, so for example sex 3 shows the man godhead.
			if (sex != 1 && sex != 2)
				sex = 1;

			GameObject obj, otherObj;
			if(sex ==1)
			{
				obj = _godheadman;
				otherObj = _godheadwoman;
			}
			else
			{
				obj = _godheadwoman;
				otherObj = _godheadman;
			}
			
			if(null == obj)
			{
				obj = CreateGodGead(sex, pos);
			}else
			{
				obj.gameObject.SetActive(true);
			}
			
			if(null != otherObj)
			{
				otherObj.gameObject.SetActive(false);
			}

			// All normal models are hidden, but _cuerRole keeps its value.
			if (_man != null)
				_man.gameObject.SetActive(false);
			if (_woman != null)
				_woman.gameObject.SetActive(false);
			if (_barbarian != null)
				_barbarian.gameObject.SetActive(false);

			obj.transform.rotation = Quaternion.Euler(0, 160f, 0);
			obj.transform.localPosition = pos;

			// Moves this container itself back to its parent's origin; pos only places the godhead
			// model.
			transform.localPosition = Vector3.zero;

			{
				if(_roleParentTf.transform.FindChild("u_rf")!=null)
					_roleParentTf.transform.FindChild("u_rf").gameObject.SetActive(false);
			}
		}
		
		private GameObject CreateGodGead(int sex, Vector3 pos)
		{
			// Built like CreateRole but with every equipment id 0, so the wing and weapon are
			// looked up with id 0 and weapon quality is 0.
			string t = sex == 1 ? "man_gold" : "woman_gold";
			GameObject obj = new GameObject(t);
			Unit u = obj.AddComponent<Unit>();

			u.Transform.SetParent(_roleParentTf,true);
			UnitInfo info = new UnitInfo();
			info.sex = sex;
			info.camp = 1;
			info.lv = 10;//等级
			info.type = t;
			info.hp = 100;//生命
			info.eternal = 0;
			info.weaponId = 0;
			info.likewise = 0;
			u.Initialize(info, true);
			ArtifactVO arti = info.eternal ==-1? new ArtifactVO(){level = 10}:Singleton<StaticHttpData>.Instance.GetArtifact(info.eternal);
			u.Equipments.InitializeWing(arti,u);//显示翅膀0级

			ArtifactVO art = info.eternal ==-1? new ArtifactVO(){level = 10}: Singleton<StaticHttpData>.Instance.GetArtifact(info.likewise);
			int wpQuality = info.weaponId==0? 0: Singleton<StaticHttpData>.Instance.GetItem(info.weaponId).quality;
			u.Equipments.InitializeWeapon(new EquipmentInfo(art,wpQuality),u);//显示武器0级
			u.GetComponent<UnitAnimation>().PlayStand();//设置成待机动作

			obj.transform.localPosition = pos;

			CapsuleCollider coll = obj.AddComponent<CapsuleCollider>();
			coll.center = new Vector3(0f,1.9f,0f);
			coll.radius = 1.38f;
			coll.height = 4.44f;

			// Sets _Alpha to 0.5 on each material of the body mesh found under Model/warrior or
			// Model/woman.
			Material[] mts;
			if (sex == 1)
				mts = obj.transform.Find("Model/warrior").GetComponent<SkinnedMeshRenderer>().materials;
			else
				mts = obj.transform.Find("Model/woman").GetComponent<SkinnedMeshRenderer>().materials;
			for (int i = 0; i < mts.Length; i++)
			{
				mts[i].SetFloat("_Alpha", 0.5f);
			}

			obj.AddComponent<RoleRotate>();

			DisplayUtils.SetGameObjectLayer(obj, 9);	//设置层为渲染3d
			// The effect id is taken for sex 1 regardless of the godhead's sex.
			_curEffectId = SpellDefault.GetWeaponEffect(1, wpQuality);
			if (sex == 1)
			{
				_godheadman = obj;
			}
			else
			{
				_godheadwoman = obj;
			}
			return obj;
		}

		/// <summary>
		/// Only deactivates the godhead models; they stay cached for the next ShowGodHead.
		/// </summary>
		public void HideGodHead()
		{
			if (null != _godheadman)
				_godheadman.SetActive(false);

			if (null != _godheadwoman)
				_godheadwoman.SetActive(false);
		}

	}
}
