/*
 * Records voice from the default microphone into an AudioSource clip at 8000 Hz for up to 30
 * seconds. The samples are stored as raw float bytes under voice/, and that file is uploaded so
 * the URL the server returns can be sent to the current chat channel. Playback reads the same raw
 * format back into a mono clip, first downloading and saving the file when it is not on disk.
 * Coroutines run on M6Main because this class is not a MonoBehaviour.
 */
using System;
using System.Collections;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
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
        /// 录音最长秒数与采样率
        /// </summary>
        private const int MaxRecordTime = 30;
        private const int Frequency = 8000;

        public bool isRecording
        {
            // Passing null checks the default microphone, the same device StartRecord and
            // StopRecord use.
            get { return Microphone.IsRecording(null); }
        }

        /// <summary>
        /// 有麦克风才能录音
        /// </summary>
        public bool Initilize()
        {
            return Microphone.devices.Length > 0;
        }

        public bool StartRecord(AudioSource audioSource)
        {
            if (isRecording)
            {
                return false;
            }
            // loop is false, so recording stops by itself after MaxRecordTime seconds. The new
            // clip replaces whatever the source held before.
            audioSource.clip = Microphone.Start(null, false, MaxRecordTime, Frequency);
            return true;
        }

        public bool StopRecord(AudioSource audioSource)
        {
            if (!isRecording)
            {
                return false;
            }
            // The clip keeps its full 30-second length after End, which is why SaveClipData is
            // told how many seconds to keep.
            Microphone.End(null);
            return true;
        }

        /// <summary>
        /// 保存录音的前len秒到 voice/文件名
        /// </summary>
        public void SaveClipData(AudioSource audioSource, string fileName, int len)
        {
            // len is in seconds. At 8000 Hz, len 3 gives 24000 samples and 96000 bytes, written
            // with no header in the machine's float layout.
            var samples = new float[len * Frequency];
            audioSource.clip.GetData(samples, 0);
            var bytes = new byte[samples.Length * sizeof(float)];
            Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
            SFile.file_write_contents("voice/" + fileName, bytes);
        }

        /// <summary>
        /// 发送语音：录音传到服务器，把服务器给的地址发到当前聊天频道
        /// </summary>
        public void PostVoice(string fileName, int len)
        {
            var form = new WWWForm();
            form.AddField("name", fileName);
            // This reads back the file SaveClipData wrote, so that file must be saved first under
            // the same fileName.
            form.AddField("voice", Convert.ToBase64String(SFile.file_get_contents_byte("voice/" + fileName)));
            HTTP.JsonAct("?act=Chat.uploadVoice", form, ret =>
            {
                string url = ret.data["url"].GetType<string>();
                var view = MainInterfaceController.Instance.View;
                // In the whisper channel nothing is sent when no partner is chosen. Other channels
                // also receive the society id along with the URL, file name and length.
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
            });
        }

        /// <summary>
        /// 播放语音：本机有保存的录音就读出，否则从地址下载并以同名保存
        /// </summary>
        public void PlayVoice(AudioSource audioSource, string url, string fileName)
        {
            if (isRecording)
            {
                return;
            }
            var bytes = SFile.file_get_contents_byte("voice/" + fileName);
            if (bytes == null)
            {
                // With no local file, the download runs as a coroutine and calls PlayVoice again
                // once the bytes are saved.
                M6Main.Instance.StartCoroutine(LoadVoice(audioSource, url, fileName));
                return;
            }
            // Converts back at four bytes per float: 96000 bytes give 24000 samples, which is 3
            // seconds at Frequency, the same rate used to record.
            var samples = new float[bytes.Length / sizeof(float)];
            Buffer.BlockCopy(bytes, 0, samples, 0, bytes.Length);
            audioSource.clip = AudioClip.Create(fileName, samples.Length, 1, Frequency, false);
            audioSource.clip.SetData(samples, 0);
            audioSource.Play();
        }

        private IEnumerator LoadVoice(AudioSource audioSource, string url, string fileName)
        {
            var www = new WWW(url);
            yield return www;
            // On a failed download the error is logged and nothing is saved or played.
            if (www.error != null)
            {
                MLogger.LogError(www.error);
                yield break;
            }
            SFile.file_write_contents("voice/" + fileName, www.bytes);
            PlayVoice(audioSource, url, fileName);
        }
    }
}
