/*
 * Assembles a combat unit from its component parts and fills them from a UnitInfo. Awake adds the
 * model, mount, animation, property, buff, skill, equipment, effect and movement components.
 * Initialize copies the info into properties. If the model type is unchanged, it only refreshes
 * equipment and the gold glow; otherwise it starts a fresh model load, a mount load and a HUD bar.
 * Model loading ends in a message that UnitAnimation and UnitEffect use to finish setup, and
 * Start's stand pose waits in the animation queue until then.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Movements;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Entities
{
    public class Unit : Entity
    {
        #region Properties

        public UnitAnimation Animation { get; private set; }
        public UnitBuffCollection Buffs { get; private set; }
        public UnitEffect Effect { get; private set; }
        public UnitEquipmentCollection Equipments { get; private set; }
        public UnitModel Model { get; private set; }
        public MountModel Mount { get; private set; }
        public UnitMovement Movement { get; private set; }
        public UnitPropertyCollection Properties { get; private set; }
        public UnitSkillCollection Skills { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// Set only when the combat HUD canvas exists and the load is asynchronous. OnDestroy hands
        /// it back through destoryUnit.
        /// </summary>
        public UnitStateBar HPbar;

        #endregion

        #region Methods

        /// <summary>
        /// Can be called again on the same unit. The first call finds Model.ResId still null and
        /// loads; a later call with the same type only applies changes.
        /// </summary>
        public void Initialize(UnitInfo unitInfo, bool sync = false)
        {
            Properties.Id = unitInfo.pid;
            Properties.Name = unitInfo.name;
            Properties.Camp = unitInfo.camp;
            Properties.Hp = unitInfo.hp;
            Properties.MaxHp = unitInfo.mhp;
            Properties.Mp = unitInfo.mp;
            Properties.MaxMp = unitInfo.mp;
            Properties.Level = unitInfo.lv;
            Properties.VipLevel = unitInfo.viplv;
            // Players whose type starts with "man" get sex 1, other players get 2, and non-players
            // get 1. A player needs a non-null type here.
            Properties.Sex =
                (Sex)(unitInfo.IsPlayer ? (unitInfo.type.StartsWith("man") ? 1 : 2) : 1);
            Properties.Icon = unitInfo.icon;
            Properties.LegionName = unitInfo.sociatyName;
            Properties.type2 = unitInfo.type2;
            Properties.title = unitInfo.title;
            Properties.mount = unitInfo.mount;

            // Only players and god heads have their fade reset, which makes a reused unit visible
            // again.
            var fadeAlphaOnDead = GameObject.GetComponent<FadeAlphaOnDead>();
            if (fadeAlphaOnDead != null)
            {
                if (Properties.IsPlayer || Properties.IsGodHead)
                {
                    fadeAlphaOnDead.Init();
                }
            }

            var type = unitInfo.type;
            // Same model type: no reload, only differences are applied. Example: likewise changing
            // from 5 to 7 rebuilds the weapon, while an unchanged eternal leaves the wing alone.
            if (Model.ResId == type)
            {
                if (Properties.likewise != unitInfo.likewise)
                {
                    var artifactVO = StaticHttpData.Instance.GetArtifact(unitInfo.likewise);
                    // A weaponId of 0 gives quality 0 without a lookup.
                    var quality = unitInfo.weaponId == 0 ? 0 :
                        StaticHttpData.Instance.GetItem(unitInfo.weaponId).quality;
                    Equipments.InitializeWeapon(new EquipmentInfo(artifactVO, quality), this);
                }
                if (Properties.eternal != unitInfo.eternal)
                {
                    var artifactVO = StaticHttpData.Instance.GetArtifact(unitInfo.eternal);
                    Equipments.InitializeWing(artifactVO, this);
                }
                // Stored after the comparisons, so the next call compares against these values.
                Properties.likewise = unitInfo.likewise;
                Properties.eternal = unitInfo.eternal;

                //多倍金币奖励角色发光效果
                if(Properties.IsPlayer)
                {
                    // type2 0 removes the GoldEffect glow, and type2 1 adds one if it is missing.
                    // Other values leave it as it is.
                    if(Properties.type2 == 0 && transform.FindChild("GoldEffect") != null)
                    {
                        Destroy(transform.FindChild("GoldEffect").gameObject);
                    }
                    else if(Properties.type2 == 1 && transform.FindChild("GoldEffect") == null)
                    {
                        GameObject effect = DisplayUtils.CreateUiToParent("VFX/u_rf", transform);
                        effect.name = "GoldEffect";
                        effect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                        effect.transform.localPosition = new Vector3(0f, 3.1f, 0f);
                        DisplayUtils.SetGameObjectLayer(effect, 0);
                    }
                }

                // Returns before the mount load and HUD bar code, which run only after a model
                // change.
                return;
            }

            // Stored without building a weapon or wing here, so a later same-type call reacts only
            // to changes from these values.
            Properties.likewise = unitInfo.likewise;
            Properties.eternal = unitInfo.eternal;

            // Tint passed to the async load: type2 1 and 2 get fixed colours, and any other value
            // gets black.
            Color color = Color.black;
            if (Properties.type2 == 1)
            {
                color = new Color(1.0f, 0.65f, 0.44f);
            }
            else if (Properties.type2 == 2)
            {
                color = new Color(0.75f, 0.30f, 1);
            }

            // The sync path blocks until the prefab is instantiated and applies no tint.
            if (sync)
            {
                Model.LoadSync(type);
            }
            else
            {
                StartCoroutine(Model.Load(type, Properties.IsGodHead, color));
            }

            // A mount id of 0 means no mount is loaded.
            if (unitInfo.mount != 0)
            {
                StartCoroutine(Mount.Load(unitInfo.mount));
            }

            /** 显示战斗信息条 **/
            if (GameObject.Find("Canvas - CombatHud") == null) return;
            // Without the HUD canvas, no bar is made. Regular units get a bar named after the unit
            // id only if they have none yet. type2 3 gets the boss bar on every model change, and
            // sync loads get no bar.
            if (HPbar == null && Properties.type2 != 3 && !sync)
            {
                CombatHud combatHud = GameObject.Find("Canvas - CombatHud").GetComponent<CombatHud>();
                HPbar = combatHud.ShowUnitBar(this).GetComponent<UnitStateBar>();
                HPbar.Unit = this;
                HPbar.gameObject.name = Properties.Id;
            }
            else if (Properties.type2 == 3 && !sync)
            {
                CombatHud combatHud = GameObject.Find("Canvas - CombatHud").GetComponent<CombatHud>();
                HPbar = combatHud.ShowBossUnitBar().GetComponent<UnitStateBar>();
                HPbar.Unit = this;
            }
        }

        public void RefreshHPBarPos()
        {
            // Boss bars are not repositioned per unit, and units without a bar have nothing to
            // move.
            if (HPbar == null || Properties.type2 == 3)
            {
                return;
            }
            CombatHud combatHud = GameObject.Find("Canvas - CombatHud").GetComponent<CombatHud>();
            combatHud.MoveUnitBar(this);
        }


        #endregion

        #region Unity Events

        protected void Awake()
        {
            // Each component's Awake runs as it is added. UnitAnimation and UnitEffect look up
            // this Unit there.
            Model = GameObject.AddComponent<UnitModel>();
            Mount = GameObject.AddComponent<MountModel>();
            Animation = GameObject.AddComponent<UnitAnimation>();
            Properties = GameObject.AddComponent<UnitPropertyCollection>();
            Buffs = GameObject.AddComponent<UnitBuffCollection>();
            Skills = GameObject.AddComponent<UnitSkillCollection>();
            Equipments = GameObject.AddComponent<UnitEquipmentCollection>();
            Effect = GameObject.AddComponent<UnitEffect>();
            Movement = GameObject.AddComponent<UnitMovement>();
        }

        protected void Start()
        {
            // Held in UnitAnimation's queue until the model has loaded.
            Animation.PlayStand();
        }

        protected void OnDestroy()
        {
            if (HPbar != null)
            {
                HPbar.destoryUnit();
            }
        }

        #endregion
    }
}
