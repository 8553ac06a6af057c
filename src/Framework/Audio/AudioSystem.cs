/*
 * Plays background music and sound effects through two AudioSources added to this object on first
 * use; the music source loops. The mute flags are stored apart from the sources and checked by the
 * play methods, so a clip given while muted is kept but not started. The instance comes from
 * SingletonMono under an object named Framework.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.Audio
{
    /// <summary>
    /// 声音系统：一个背景音乐源、一个音效源，各有静音开关（由系统设置给出）
    /// </summary>
    [SingletonMono(Hierarchy = "Framework")]
    public class AudioSystem : MonoBehaviour
    {
        private AudioSource mBGMSource;
        private AudioSource mSFXSource;
        private bool mIsMuteBGM;
        private bool mIsMuteSFX;

        public static AudioSystem Instance
        {
            get { return SingletonMono.GetInstance<AudioSystem>(); }
        }

        public bool IsMuteBGM
        {
            get { return mIsMuteBGM; }
            set
            {
                mIsMuteBGM = value;
                // Muting stops the music. Unmuting restarts the stored clip from the beginning,
                // but only when a clip is set and not already playing.
                BGMSource.mute = value;
                if (value)
                {
                    BGMSource.Stop();
                }
                else if (BGMSource.clip != null && !BGMSource.isPlaying)
                {
                    BGMSource.Play();
                }
            }
        }

        public bool IsMuteSFX
        {
            get { return mIsMuteSFX; }
            set
            {
                mIsMuteSFX = value;
                SFXSource.mute = value;
            }
        }

        private AudioSource BGMSource
        {
            get
            {
                if (mBGMSource == null)
                {
                    // A new source is added again if the old component was destroyed, because
                    // Unity's null check is true for destroyed objects.
                    mBGMSource = gameObject.AddComponent<AudioSource>();
                    mBGMSource.loop = true;
                }
                return mBGMSource;
            }
        }

        private AudioSource SFXSource
        {
            get
            {
                if (mSFXSource == null)
                {
                    mSFXSource = gameObject.AddComponent<AudioSource>();
                }
                return mSFXSource;
            }
        }

        /// <summary>
        /// 播放背景音乐（静音时只记下，打开时再播）
        /// </summary>
        public void PlayBGM(AudioClip clip)
        {
            // The clip is stored even when muted or null, so unmuting later plays the last music
            // requested.
            BGMSource.clip = clip;
            if (!mIsMuteBGM && clip != null)
            {
                BGMSource.Play();
            }
        }

        /// <summary>
        /// 重新播放当前背景音乐
        /// </summary>
        public void ReplayBGM()
        {
            // Stop followed by Play restarts the clip from the beginning.
            BGMSource.Stop();
            PlayBGM(BGMSource.clip);
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        public void PlaySFX(AudioClip clip)
        {
            if (!mIsMuteSFX && clip != null)
            {
                // PlayOneShot lets several effects overlap on the one source.
                SFXSource.PlayOneShot(clip);
            }
        }
    }
}
