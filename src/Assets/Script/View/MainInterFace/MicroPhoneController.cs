// Stand-in of the device microphone used by the chat voice button: there is no microphone here,
// so a recording holds nothing (silence); its length and name are kept and sent as a voice message.
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.User;
using T2PChat.SimpleChat;

namespace Galletor.Hunter.Controller.MainInterface
{
    public class MicroPhoneController
    {
        private static readonly MicroPhoneController mInstance = new MicroPhoneController();

        public static MicroPhoneController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 已保存的录音：文件名 -> 秒数
        /// </summary>
        private readonly Dictionary<string, int> _clips = new Dictionary<string, int>();

        public bool isRecording { get; private set; }

        public bool Initilize()
        {
            isRecording = false;
            return true;
        }

        public bool StartRecord(AudioSource audioSource)
        {
            if (isRecording)
            {
                return false;
            }
            audioSource.clip = null;
            isRecording = true;
            return true;
        }

        public bool StopRecord(AudioSource audioSource)
        {
            if (!isRecording)
            {
                return false;
            }
            isRecording = false;
            return true;
        }

        public void SaveClipData(AudioSource audioSource, string fileName, int len)
        {
            _clips[fileName] = len;
        }

        /// <summary>
        /// 发送语音到当前聊天频道
        /// </summary>
        public void PostVoice(string fileName, int len)
        {
            string url = "voice/" + fileName;
            var view = MainInterfaceController.Instance.View;
            if (view.CurChannel == ChatChannel.Whisper)
            {
                if (view.CurChoosePri != null)
                {
                    ChatManager.Instance.SendPrivateVoiceMsg(view.CurChoosePri[0], url, fileName, len);
                }
                return;
            }
            ChatManager.Instance.SendVoiceMsg(view.CurChannel, url, fileName, len,
                Singleton<UserModel>.Instance.SocietyId.ToString());
        }

        /// <summary>
        /// 播放语音（录音为空，播放的是静音）
        /// </summary>
        public void PlayVoice(AudioSource audioSource, string url, string fileName)
        {
            if (isRecording)
            {
                return;
            }
            audioSource.clip = null;
            audioSource.Play();
        }
    }
}
