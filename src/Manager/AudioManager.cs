/*
 * Plays named sound effects: each public method maps to a clip name, and play loads that clip from
 * Resources on every call and hands it to AudioSystem.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Audio;

namespace Galletor.Hunter.Manager
{
    /// <summary>
    /// 游戏音效（Resources/Sounds/SFX/ 下的声音，经 AudioSystem 播放）
    /// </summary>
    public class AudioManager
    {
        /// <summary>
        /// Created eagerly on first use of the class; the instance carries no state of its own.
        /// </summary>
        private static readonly AudioManager mInstance = new AudioManager();

        public static AudioManager Instance
        {
            get { return mInstance; }
        }

        public void PlayClick() { play("click"); }
        public void PlayError() { play("error"); }
        public void PlayOpen() { play("open"); }
        public void PlaySell() { play("sell"); }
        public void PlayLevelUp() { play("levelup"); }
        public void PlayStWin() { play("stwin"); }
        public void PlayStLose() { play("stlose"); }
        public void PlayAtk() { play("atk"); }
        public void PlayDie() { play("die"); }
        public void PlayMDie() { play("mdie"); }

        /// <summary>
        /// 技能音效：按特效名中的技能号（如 "fx03..." 的 "03"）
        /// </summary>
        public void PlaySkill(string action)
        {
            // Skill clips sit one folder deeper, so PlaySkill("03") loads Sounds/SFX/Skill/03.
            play("Skill/" + action);
        }

        private void play(string name)
        {
            AudioSystem.Instance.PlaySFX(Resources.Load<AudioClip>("Sounds/SFX/" + name));
        }
    }
}
