/*
 * Keeps player settings in PlayerPrefs. Each boolean is stored as a string and parsed on every
 * read, with a default used when the key is missing. The audio switches also push their state into
 * AudioSystem when set, and Initialize applies the stored audio values again. The effect image
 * switch raises EffectChange so listeners can react.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.Audio;

namespace Galletor.Hunter.Model.Systemsetting
{
    public class SystemSettingModel
    {
        private static readonly SystemSettingModel mInstance = new SystemSettingModel();

        public event Action EffectChange;

        public static SystemSettingModel Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Applies the stored audio switches to AudioSystem; without this call, the mute state
        /// changes only through the setters.
        /// </summary>
        public void Initialize()
        {
            AudioSystem.Instance.IsMuteBGM = !musicSwitch;
            AudioSystem.Instance.IsMuteSFX = !effectSwitch;
        }


        public bool musicSwitch
        {
            // A missing key reads as true, so music is on by default.
            get { return bool.Parse(PlayerPrefs.GetString("isOpenMusic", "true")); }
            set
            {
                PlayerPrefs.SetString("isOpenMusic", value.ToString());
                AudioSystem.Instance.IsMuteBGM = !value;
                // Turning music on also restarts the background music; turning it off only mutes
                // it.
                if (value)
                {
                    AudioSystem.Instance.ReplayBGM();
                }
            }
        }


        public bool effectSwitch
        {
            get { return bool.Parse(PlayerPrefs.GetString("isOpenEffect", "true")); }
            set
            {
                PlayerPrefs.SetString("isOpenEffect", value.ToString());
                AudioSystem.Instance.IsMuteSFX = !value;
            }
        }

        public bool autoFightSwitch
        {
            get { return bool.Parse(PlayerPrefs.GetString("isOpenAutoFight", "false")); }
            set { PlayerPrefs.SetString("isOpenAutoFight", value.ToString()); }
        }

        /// <summary>
        /// Returns 0 when auto fight is on and 1 when it is off, the reverse of a plain flag.
        /// </summary>
        public int getAutoFightSwitch()
        {
            return autoFightSwitch ? 0 : 1;
        }

        public bool shareSwitch
        {
            get { return bool.Parse(PlayerPrefs.GetString("isOpenShare", "true")); }
            set { PlayerPrefs.SetString("isOpenShare", value.ToString()); }
        }


        public bool noticeSwitch
        {
            get { return bool.Parse(PlayerPrefs.GetString("isOpenNoticeSwitch", "true")); }
            set { PlayerPrefs.SetString("isOpenNoticeSwitch", value.ToString()); }
        }


        public bool effectImgSwitch
        {
            get { return bool.Parse(PlayerPrefs.GetString("isOpenEffectImgSwitch", "true")); }
            set
            {
                PlayerPrefs.SetString("isOpenEffectImgSwitch", value.ToString());
                // This is the only switch that raises an event; the others are read when needed.
                if (EffectChange != null)
                    EffectChange();
            }
        }

        #region 一键熔炼开关

        /// <summary>
        /// 一键熔炼总开关
        /// </summary>
        public bool autoSmeltSwitch
        {
            // The master switch is off by default. The per-color switches below use their own keys
            // and also default to off.
            get { return bool.Parse(PlayerPrefs.GetString("isOpenAutoSmeltSwitch", "false")); }
            set { PlayerPrefs.SetString("isOpenAutoSmeltSwitch", value.ToString()); }
        }

        /// <summary>
        /// 白色道具开关
        /// </summary>
        public bool autoSmeltWhiteSwith
        {
            get { return bool.Parse(PlayerPrefs.GetString("autoSmeltWhiteSwith", "false")); }
            set { PlayerPrefs.SetString("autoSmeltWhiteSwith", value.ToString()); }
        }

        /// <summary>
        /// 绿色道具开关
        /// </summary>
        public bool autoSmeltGreenSwith
        {
            get { return bool.Parse(PlayerPrefs.GetString("autoSmeltGreenSwith", "false")); }
            set { PlayerPrefs.SetString("autoSmeltGreenSwith", value.ToString()); }
        }

        /// <summary>
        /// 蓝色道具开关
        /// </summary>
        public bool autoSmeltBlueSwith
        {
            get { return bool.Parse(PlayerPrefs.GetString("autoSmeltBlueSwith", "false")); }
            set { PlayerPrefs.SetString("autoSmeltBlueSwith", value.ToString()); }
        }

        /// <summary>
        /// 紫色道具开关
        /// </summary>
        public bool autoSmeltPurpleSwith
        {
            get { return bool.Parse(PlayerPrefs.GetString("autoSmeltPurpleSwith", "false")); }
            set { PlayerPrefs.SetString("autoSmeltPurpleSwith", value.ToString()); }
        }

        #endregion


        public string lastId
        {
            // Returns an empty string when no login id has been saved.
            get { return PlayerPrefs.GetString("lastLoginId", string.Empty); }
            set { PlayerPrefs.SetString("lastLoginId", value); }
        }
        public string lastPwd
        {
            get { return PlayerPrefs.GetString("lastLoginPwd", "123456"); }
            set { PlayerPrefs.SetString("lastLoginPwd", value); }
        }
        public int lastServer
        {
            // Returns -1 when no server has been saved.
            get { return PlayerPrefs.GetInt("lastLoginServer", -1); }
            set { PlayerPrefs.SetInt("lastLoginServer", value); }
        }

        public bool TaskPanelOpen
        {
            get { return bool.Parse(PlayerPrefs.GetString("TaskPanelOpen", "true")); }
            set { PlayerPrefs.SetString("TaskPanelOpen", value.ToString()); }
        }

    }

}
