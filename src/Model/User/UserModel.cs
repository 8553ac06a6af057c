/*
 * Holds the logged-in player's data for the rest of the game: a UserVO with stats and currencies,
 * the equipped items, and the artifact values from the server. RequestUserInfo posts the player's
 * uid and feeds the reply into SetUserVO, SetEquips and SetArtifactValues. SetUserVO compares the
 * old and new data to trigger level-up and VIP effects, then raises userVOChanged. Most read-only
 * properties pass a UserVO field straight through, so they need SetUserVO to have run first; Level
 * and HasUserInfo handle a missing user. Clear drops the user and the equipment, so the next
 * SetUserVO counts as a fresh login.
 */
using LitJson;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.CombatUI;
using System;

namespace Galletor.Hunter.Model.User
{
    class UserModel : Singleton<UserModel>, IModel
    {
        private UserVO _userVO;
        private Equips _userEquips;

        public ArtifactValues ArtifactValues { get; private set; }


        /// <summary>
        /// Raised by SetUserVO after the new UserVO is stored, so handlers read the new values
        /// through this model.
        /// </summary>
        public event System.Action userVOChanged;

        public UserModel()
        {

        }

        /// <summary>
        /// The level and VIP checks compare against the previous _userVO, so they must run before
        /// it is overwritten. On the first call there is nothing to compare, so no effect is shown;
        /// the login status is reported instead, after subscribers have been notified.
        /// </summary>
        public void SetUserVO(UserVO vo)
        {
            bool first = false;
            if (_userVO == null)
            {
                first = true;
            }
            //玩家升级则显示升级特效和播放音效  显示升级道具
            if (_userVO != null && vo.lv > _userVO.lv)
            {
                HUDController.Instance.ShowLvUpEffect(_userVO.lv, vo.lv);       
                //SDK上传信息
                MpassportController.Instance().SetGameStatus(GameStatusMode.UserLevelUp);                
            }
			//VIP上升了，更新玩家vip信息
			if (_userVO != null && vo.viplv != _userVO.viplv)
			{
                // Any VIP change, up or down, is handled, and the size of the step is passed as a
                // positive number: 3 to 5 and 5 to 3 both pass 2.
                CombatUIController.Instance.VipLvChange(Math.Abs(vo.viplv - _userVO.viplv));
                DialogSystem.Instance.ShowVIPLvUpdialog(vo.viplv);
			}
            _userVO = vo;
            if(userVOChanged != null)
            {
                userVOChanged();
            }
            if (first)
            {
                //SDK上传信息
                MpassportController.Instance().SetGameStatus(GameStatusMode.LoginSuccess);
            }
        }

        public void SetEquips(Equips equips)
        {
            _userEquips = equips;
        }

        public void SetArtifactValues(JsonData jd)
        {
            ArtifactValues = jd.GetType<ArtifactValues>();
        }

        /// <summary>
        /// Returns null when no equipment set is loaded, when the slot is empty, or for a part not
        /// listed here. Otherwise it returns the equipment data of the item in that slot.
        /// </summary>
        public EquipmentVO GetUserEquipment(EquipmentPart part)
        {
            if (_userEquips == null) return null;
            switch (part)
            {
                case EquipmentPart.belt:        
                    return (_userEquips.belt == null) ? null : _userEquips.belt.EquipmentVO;
                case EquipmentPart.clothe:      
                    return (_userEquips.clothe == null) ? null : _userEquips.clothe.EquipmentVO;
                case EquipmentPart.helmet:      
                    return (_userEquips.helmet == null) ? null : _userEquips.helmet.EquipmentVO;
                case EquipmentPart.jade:        
                    return (_userEquips.jade == null) ? null : _userEquips.jade.EquipmentVO;
                case EquipmentPart.necklace:    
                    return (_userEquips.necklace == null) ? null : _userEquips.necklace.EquipmentVO;
                case EquipmentPart.pant:        
                    return (_userEquips.pant == null) ? null : _userEquips.pant.EquipmentVO;
                case EquipmentPart.ring1:       
                    return (_userEquips.ring1 == null) ? null : _userEquips.ring1.EquipmentVO;
                case EquipmentPart.ring2:       
                    return (_userEquips.ring2 == null) ? null : _userEquips.ring2.EquipmentVO;
                case EquipmentPart.shoe:        
                    return (_userEquips.shoe == null) ? null : _userEquips.shoe.EquipmentVO;
                case EquipmentPart.weapon:      
                    return (_userEquips.weapon == null) ? null : _userEquips.weapon.EquipmentVO;
                default: 
                    return null;
            }
        }

        /// <summary>
        /// Needs SetEquips to have supplied a set first. Parts not listed here are ignored, and
        /// passing null empties the slot.
        /// </summary>
        public void SetUserEquipment(EquipmentPart part, PackageInfoVO item)
        {
            switch (part)
            {
                case EquipmentPart.belt:        _userEquips.belt = item;    break;
                case EquipmentPart.clothe:      _userEquips.clothe = item;  break;
                case EquipmentPart.helmet:      _userEquips.helmet = item;  break;
                case EquipmentPart.jade:        _userEquips.jade = item;    break;
                case EquipmentPart.necklace:    _userEquips.necklace = item;break;
                case EquipmentPart.pant:        _userEquips.pant = item;    break;
                case EquipmentPart.ring1:       _userEquips.ring1 = item;   break;
                case EquipmentPart.ring2:       _userEquips.ring2 = item;   break;
                case EquipmentPart.shoe:        _userEquips.shoe = item;    break;
                case EquipmentPart.weapon:      _userEquips.weapon = item;  break;
            }
        }

        /// <summary>
        /// Needs a current user, because the request is keyed by Uid. The reply replaces the user,
        /// the equipment and the artifact values in that order, so userVOChanged fires before the
        /// new equipment is set.
        /// </summary>
        public void RequestUserInfo()
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", Uid);
            HTTP.JsonAct(UrlConfig.SHOW_USER_INFO, form, (ret) =>
                {
                    SetUserVO(ret.data["user"].GetType<UserVO>());
                    SetEquips(ret.data["equip"].GetType<Equips>());
                    SetArtifactValues(ret.Data["advance"]);
                }, true, false);
        }

        public string Uid
        {
            get
            {
                // Accessing this with no user loaded throws, and RequestUserInfo reads it.
                return _userVO.uid;
            }
        }

        /// <summary>
        /// 玩家昵称
        /// </summary>
        public string UserName
        {
            get
            {
                return _userVO.name;
            }
        }
        public int Level
        {
            get { return _userVO == null ? 0 : _userVO.lv; }
        }

        public long Exp
        {
            get
            {
                return _userVO.exp;
            }
        }

        public double MaxExp
        {
            // Experience needed at the current level, looked up in the static role experience
            // data.
            get { return Singleton<StaticHttpData>.Instance.GetRoleExp(_userVO.lv); } 
        }
        /// <summary>
        /// 玩家职业 1战士2道士
        /// </summary>
        public int Career
        {
            get
            {
                return _userVO.career;
            }
        }
        /// <summary>
        /// 生命值
        /// </summary>
        public int HP
        {
            get
            {
                return _userVO.hp;
            }
        }
        /// <summary>
        /// 攻击力
        /// </summary>
        public int Attack
        {
            get
            {
                return _userVO.attack;
            }
        }
        /// <summary>
        /// 物理防御
        /// </summary>
        public int Armor
        {
            get
            {
                return _userVO.armor;
            }
        }
        /// <summary>
        /// 铜币
        /// </summary>
        public long Gold
        {
            get
            {
                return _userVO.gold;
            }
        }
        /// <summary>
        /// 钻石
        /// </summary>
        public int Diamond
        {
            get
            {
                return _userVO.diamond;
            }
        }
        /// <summary>
        /// VIP等级
        /// </summary>
        public int Viplv
        {
            get
            {
                return _userVO.viplv;
            }
        }
        /// <summary>
        /// 战斗力
        /// </summary>
        public int MilitaryPower
        {
            get
            {
                // Each reforge counted by the equipment set adds 10 to the user's own value.
                // Example: 5000 with 3 reforges gives 5030.
                return _userVO.MilitaryPower + _userEquips.reforgeNum * 10;
            }
        }
        /// <summary>
        /// 当前拥有的技能数组(Id)
        /// </summary>
        public int[] Skills
        {
            get
            {
                return _userVO.skills;
            }
        }
        public int Likewise
        {
            get
            {
                return _userVO.likewise;
            }
        }
        public int Eternal
        {
            get
            {
                return _userVO.eternal;
            }
        }
        public int Mount
        {
            get
            {
                return _userVO.mount;
            }
        }
        public int Smelting
        {
            get
            {
                return _userVO.smelting;
            }
        }
        public int SkillPoint
        {
            get
            {
                // spoints is narrowed to int by the cast.
                return (int) _userVO.spoints;
            }
        }
        public int SkillPoint_ct
        {
            get 
            {
                return _userVO.spoints_ct;
            }
        }
        public long SocietyId
        {
            get
            {
                return _userVO.sociatyId;
            }
        }
        /// <summary>
        /// 玩家是否能够签到
        /// </summary>
        public bool canSign
        {
            get
            {
                // Signing in is possible only while sign is 0; any other value means it is not.
                return _userVO.sign == 0;
            }
        }
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex
        {
            get
            {
                return _userVO.sex;
            }
        }
        /// <summary>
        /// 联盟贡献值
        /// </summary>
        public int contribution
        {
            get
            {
                return _userVO.contribution;
            }
        }
        /// <summary>
        /// 累计获得的贡献值
        /// </summary>
        public int allContribute
        {
            get
            {
                return _userVO.totalContribution;
            }
        }
        /// <summary>
        /// 联盟的名称
        /// </summary>
        public string SocietyName
        {
            get
            {
                return _userVO.sociatyName;
            }
        }

        public int Credit
        {
            get
            {
                return _userVO.credit;
            }
        }
        /// <summary>
        /// 0是未组队 其他值是组队
        /// </summary>
        public long TeamId
        {
            get
            {
                return _userVO.teamId;
            }
        }
        /// <summary>
        /// 未读邮件数量
        /// </summary>
        public int MailNum
        {
            get
            {
                return _userVO.mailNum;
            }
        }
        /// <summary>
        /// 玩家当前所在的挂机场景
        /// </summary>
        public int CurrentStage
        {
            get
            {
                return _userVO.currStage;
            }
        }
        public int NewHand
        {
            get
            {
                return _userVO.newHand;
            }
        }

        public int VipPoint
        {
            get
            {
                return _userVO.vipPoint;
            }
        }
		public int JoinDays
		{
            get
            {
                // The gap between server time and join time is read as seconds, and the join day
                // counts as day 1. Example: a gap of 90000 seconds is one day and one hour, so 2
                // is returned.
                TimeSpan jStart = new TimeSpan(0,0,0, TimeManager.NowServer - _userVO.joinTime);
                return jStart.Days + 1;
            }
		}
		public int ContinueDays
		{
            get
            {
                return _userVO.continueDays;
            }
		}

        public int CurrentTitle
        {
            get
            {
                return _userVO.currTitle;
            }
        }
        public int Recharge
        {
            get
            {
                return _userVO.recharge;
            }
        }
        public AttrUserInfoVO AttrUserInfoVO
        {
            get
            {
                // Builds a new wrapper on each call from the current user and equipment.
                return new AttrUserInfoVO() { user = _userVO, equip = _userEquips };
            }
        }

        public bool HasEquipments
        {
            get
            {
                // True as soon as any of the ten slots holds an item. This needs a loaded
                // equipment set.
                if (
                    _userEquips.weapon != null ||
                    _userEquips.helmet != null ||
                    _userEquips.clothe != null ||
                    _userEquips.pant != null ||
                    _userEquips.shoe != null ||
                    _userEquips.belt != null ||
                    _userEquips.necklace != null ||
                    _userEquips.ring1 != null ||
                    _userEquips.ring2 != null ||
                    _userEquips.jade != null
                    )
                {
                    return true;
                }
                return false;
            }
                
        }
        public bool HasUserInfo
        {
            get
            {
                return _userVO != null;
            }
        }

        /// <summary>
        /// Afterwards HasUserInfo is false, and the next SetUserVO is treated as the first one: it
        /// reports login again and shows no level or VIP effects.
        /// </summary>
        public void Clear()
        {
            _userVO = null;
            SetEquips(null);
        }


    }

    /// <summary>
    /// Filled by SetArtifactValues from the advance section of the user info reply, with fields
    /// mapped by name from that JSON.
    /// </summary>
    class ArtifactValues
    {
        public int eternalsch;
        public int likewisesch;
        public int mountsch;
        public int tmpeternalsch;
        public int tmplikewisesch;
        public int tmpmountsch;

        public ArtifactValues()
        {
        }
    }
}
