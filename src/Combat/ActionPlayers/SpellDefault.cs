/*
 * Plays one spell action from the combat log as a coroutine. It first plays the attacker's own
 * nested effects, then handles each target in turn: an optional approach, attacker and target
 * effects with their sounds, the skill cooldown, attacker and target animations, camera shake and
 * finally the target's nested effects. Keys read through TryGetConfig, such as melee, from_fx,
 * to_fx, shake and the animation names and signals, decide which steps run. Nested effects go back
 * through CombatLogPlayer.Play, which picks a player for each one.
 */
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Combat.Cameras;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Framework.Common;
using Galletor.Framework.Log;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using System.Collections.Generic;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.Combat.ActionPlayers
{
	/// <summary>
	/// 默认的技能播放器。
	/// </summary>
	[ActionHandler("spell_default")]
	public class SpellDefault : ActionPlayer
	{
		public override IEnumerator Play(ActionInfo action)
		{
			Unit fromUnit = null;

			// 1. 播放攻击者的动作。
			if (action.from != null)
			{
				// A missing attacker unit ends the whole action, targets included. When
				// action.from is null, fromUnit stays null and the per-target steps run without an
				// attacker.
				fromUnit = Map.GetUnitById(action.from.id);
				if (fromUnit == null)
				{
					MLogger.LogError("fromUnit is null");
					yield break;
				}

				if (action.from.effect != null)
				{
					foreach (var effectAction in action.from.effect)
					{
						// Each effect without its own source gets the attacker's id, so the player
						// chosen for it has a unit to act on. This sets the field on the log data
						// itself, so a later pass finds it already filled.
						if (effectAction.from == null)
						{
							// 保证怒气和BUFF处于target身上。
							effectAction.from = new ActionInfo { id = action.from.id };
						}
					    yield return StartCoroutine(CombatLogPlayer.Play(effectAction));
					}
				}
			}
				
			// 2. 播放动作效果。
			// 无论有多少个目标，都要算上。
			foreach (var toAction in action.to)
			{
				var toUnit = Map.GetUnitById(toAction.id);
				if (toUnit == null)
				{
					MLogger.LogError("toUnit is null");
					continue;
				}

				// A target with val 0 whose only effect has action 24 and val 0 gets just the
				// approach move; its effects, animations and sounds are all skipped.
				if(toAction.val==0 && toAction.effect != null && toAction.effect.Length == 1 && toAction.effect[0].action == 24 && toAction.effect[0].val == 0)
				{
					yield return StartCoroutine(Approach(fromUnit,toUnit));
					continue;
				}

				// The target panel follows this target only when the attacker is the current log's
				// own player.
				if(fromUnit!=null && fromUnit.Properties.Id==CombatLogPlayer.CurrentLog.currId)
					Hud.TargetStatePanel.Unit = toUnit;

				// 1.1 移动到攻击者到目标之间。
				bool melee;
				if (TryGetConfig("melee", out melee) && melee)
				{
					yield return StartCoroutine(Approach(fromUnit, toUnit));
				}

				// 2.1 播放特效。
				performFromEffect(fromUnit);

				// 2.2 攻击者动作。目标受击。
				performToEffect(toUnit);

				// 2.3 触发技能冷却。
				performSkillCasting(fromUnit, action);

				// 2.3.5 攻击者动作。（如果动作需要在目标效果之间重复）
				bool repeatFromAnimationInToEffect;
				// When this flag is true, the attacker animation is not played here. It plays
				// instead before each of the target's first five effects.
				TryGetConfig("from_ani_repeat_in_to_effect", out repeatFromAnimationInToEffect);
				if (!repeatFromAnimationInToEffect)
				{
					yield return StartCoroutine(performFromAnimation(fromUnit));
				}				

				// 2.4 镜头晃动。
				performCameraShake();

				// 2.5 目标动作。
				yield return StartCoroutine(performToAnimation(toUnit));

				// 3. 播放效果。
				int i = 0;
				foreach (var to in new[] { toAction })
				{
					if (to.effect == null)
						continue;
					foreach (var effectAction in to.effect)
					{
						if (effectAction.from == null)
						{
							// 保证怒气和BUFF处于target身上。
							effectAction.from = new ActionInfo { id = to.id };
						}

						if(repeatFromAnimationInToEffect)
						{
							// i counts this target's effects, so the attacker animation repeats
							// for at most five of them. For example, with seven effects the last
							// two play without it.
							if( (i++) < 5 )
								yield return StartCoroutine(performFromAnimation(fromUnit));
						}

						yield return StartCoroutine(CombatLogPlayer.Play(effectAction));
					}
				}
			}
		}

		/// <summary>
		/// Example: sex 1 with a legend weapon gives r_dg_orange, and sex 2 with a good weapon
		/// gives r_dgw_blue. Any quality not listed falls to white.
		/// </summary>
		public static string GetWeaponEffect(int sex,int quality)
		{
			string ef;
			var sexCh = sex == 1 ? string.Empty : "w";
			switch (quality)
			{
				case ItemQuality.Normal:
					ef = "green";
					break;
				case ItemQuality.Good:
					ef = "blue";
					break;
                case ItemQuality.Rare:
                    ef = "plogue";
                    break;
				case ItemQuality.Legend:
					ef = "orange";
					break;
				default:
					ef = "white";
					break;
			}

			return string.Format("r_dg{0}_{1}", sexCh, ef);
		}

		/// <summary>
		/// 摄像机晃动。
		/// </summary>
		private void performCameraShake()
		{
			bool cameraShake;
			if (TryGetConfig("shake", out cameraShake) && cameraShake)
			{
				CombatCamera.Main.Shake();
			}
		}

		/// <summary>
		/// 攻击者进行技能。
		/// </summary>
		private IEnumerator performFromAnimation(Unit fromUnit)
		{
			if (fromUnit == null)
			{
				yield break;
			}
			// 技能者。
			float speedRate;
			if (!TryGetConfig("from_ani_speed_rate", out speedRate))
			{
				speedRate = 1.2f;
			}
			PlayCustom(fromUnit, "from_ani", speedRate);
			string effectId;
			// The generic attack sound plays only for the player's own unit, only while the combat
			// UI is shown and only when no from_fx is configured. When from_fx is set,
			// performFromEffect plays the skill sound instead.
			if (!TryGetConfig("from_fx", out effectId))
			{
				if (fromUnit.Properties.IsPlayer == true)
				{
					if (CombatUIController.Instance.View.isActiveAndEnabled)
					{
						AudioManager.Instance.PlayAtk();
					}
				}
			}
			// 技能者的动作其实可能不是蓄力，或者配置表就设置了非蓄力动作，是五种动作中的一种即可。（五种动作：死亡、施法、攻击、受击、站立）
			string animationSignal;
			if (TryGetConfig("from_ani_signal", out animationSignal))
			{
				yield return StartCoroutine(WaitForSignal(fromUnit.Animation, animationSignal));
			}
		}

		/// <summary>
		/// 攻击者特效。
		/// </summary>
		private void performFromEffect(Unit fromUnit)
		{
			string effectId;
			// 技能者的特效。
			if (TryGetConfig("from_fx", out effectId) && fromUnit != null)
			{
				fromUnit.Effect.Play(effectId);
			}

            // The sound key is the two characters after the first two of the effect id; for
            // example, abcdef gives cd. performToEffect derives its key from to_fx the same way.
            string action=null;
            if (effectId != null)
            {
                action = effectId.Substring(2, 2);
            }

            // The sound still plays when there is no attacker unit, as long as from_fx is set and
            // the combat UI is shown.
            if (action != null && CombatUIController.Instance.View.isActiveAndEnabled)
            {
                AudioManager.Instance.PlaySkill(action);
            }

			// 技能者武器自带的特效。
			bool fromWeaponEffect;
			if (TryGetConfig("from_weapon_fx", out fromWeaponEffect) && fromWeaponEffect)
			{
				if (fromUnit != null && fromUnit.Equipments.Weapon != null)
				{
					var equip = fromUnit.Equipments.Weapon.EquipmentInfo;
					var weaponEffect = GetWeaponEffect((int)fromUnit.Properties.Sex,equip==null ? 0 : equip.WeaponQuality);
					fromUnit.Effect.Play(weaponEffect);
				}
			}
		}

		/// <summary>
		/// 技能触发冷却。
		/// </summary>
		private void performSkillCasting(Unit unit, ActionInfo action)
		{
			// The skill is found by the action id and matched to the unit's own skill through its
			// initial id. Because this runs inside the target loop, Cast is called once per
			// target.
			var skillVO = Singleton<StaticHttpData>.Instance.GetSkill(action.action);

            if (skillVO == null || unit == null)
            {
                return;
            }

			UnitSkill skill = unit.Skills.GetSkillByInitialId(skillVO.ini_id);
			if (skill != null)
			{
				skill.Cast();
			}
		}

		/// <summary>
		/// 目标播放受击动作。
		/// </summary>
		private IEnumerator performToAnimation(Unit toUnit)
		{
			if (toUnit == null)
				yield break;
			
			// The target animation always plays at speed 1.2, unlike the attacker's configurable
			// rate.
			PlayCustom(toUnit, "to_ani", 1.2f);

			string animationSignal;
			if (TryGetConfig("to_ani_signal", out animationSignal))
			{
				yield return StartCoroutine(WaitForSignal(toUnit.Animation, animationSignal));
			}
		}

		/// <summary>
		/// 目标受击效果。
		/// </summary>
		private void performToEffect(Unit toUnit)
		{
			string effectId;

			if (!TryGetConfig("to_fx", out effectId))
				return;

            string action=null;
            if (effectId != null)
            {
                action = effectId.Substring(2, 2);
            }

            if (action != null && CombatUIController.Instance.View.isActiveAndEnabled)
            {
                AudioManager.Instance.PlaySkill(action);
            }

			toUnit.Effect.Play(effectId);
		}		

		/// <summary>
		/// 播放自定义动作。
		/// </summary>
		private void PlayCustom(Unit unit, string name, float speedRate)
		{
			string actionState;
			if (TryGetConfig(name, out actionState))
			{
				// Mounted units swap atk, std and die for their r_ forms, so atk becomes r_atk;
				// any other state passes through unchanged.
				if (unit.Mount.Root)
				{
					switch (actionState)
					{
						case "atk":
							actionState = "r_atk";
							break;
						case "std":
							actionState = "r_std";
							break;
						case "die":
							actionState = "r_die";
							break;
					}
				}
				unit.Animation.PlayCustom(actionState, speedRate);
			}
		}
	}
}
