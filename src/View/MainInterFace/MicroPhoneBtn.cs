/*
 * Push-to-talk voice recording button. Pressing starts recording on AudioS through the shared
 * microphone controller and starts a coroutine that counts whole seconds and animates the prompt.
 * Releasing stops the recording, and if at least one second was counted it saves the clip and
 * posts it. The coroutine writes the count into _recordTime, and the release handler reads it and
 * resets it. The coroutine caps a recording at 30 seconds by calling the release handler itself.
 */
using UnityEngine;

using System.Collections;
using Galletor.Framework;
using Galletor.Framework.Log;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.MainInterFace
{
    public class MicroPhoneBtn : MonoBehaviour ,IPointerUpHandler,IPointerDownHandler
    {
        private MicroPhoneController _microphoneContro = MicroPhoneController.Instance;

        public GameObject ShowInfo;
        public Text InfoText;
        public Text TipsText;
        public AudioSource AudioS;
        private int _recordServerTime;

        /// <summary>
        /// Whole seconds counted by TimeDown for the current recording; the clip length passed on
        /// save is this value plus one.
        /// </summary>
        private int _recordTime;
        /// <summary>
        /// Set once in Start from the controller's initialization result; while false, press and
        /// release do nothing.
        /// </summary>
        private bool _isSuccess;

        public void OnPointerDown(PointerEventData eventData)
        {
            if(_isSuccess&&_microphoneContro.StartRecord(AudioS))
            {
                StartCoroutine(TimeDown());
                ShowInfo.gameObject.SetActive(true);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if(_isSuccess&&_microphoneContro.StopRecord(AudioS))
            {
                ShowInfo.gameObject.SetActive(false);
                // A release before the coroutine's first one-second tick leaves the count at 0, so
                // the clip is dropped instead of saved.
                if (_recordTime < 1)
                {
                    return;
                }
                var fileName = Singleton<UserModel>.Instance.Uid + TimeManager.NowServer;
                // Example: released 2.5 s after pressing, the coroutine had set the count to 0, 1
                // and then 2, so a length of 3 is passed.
                _microphoneContro.SaveClipData(AudioS, fileName, this._recordTime + 1);
                _microphoneContro.PostVoice(fileName, this._recordTime + 1);
                // Reset so the next press counts from zero; an older coroutine still running then
                // sees its time more than 1 ahead of 0 and exits.
                _recordTime = 0;
            }
        }
        

        void Start()
        {
            _isSuccess = _microphoneContro.Initilize(); 
            AudioS.playOnAwake = false;
        }

        IEnumerator TimeDown()
        {
            int time = 0;
            while (time < 30)
            {
                // Ends early if recording stopped, or if _recordTime was changed outside this
                // loop, either reset to 0 by a release or set by another run of this coroutine, so
                // only one counter keeps updating.
                if (_microphoneContro.isRecording == false || time - _recordTime > 1 || time < _recordTime)
                {
                    Debug.Log("IsRecording false");
                    yield break;
                }
                else
                {
                    _recordTime = time;
                    SetTipsText(_recordTime);
                }
                yield return new WaitForSeconds(1);

                time++;
            }
            if (time >= 30)
            {
                MLogger.Log("RECORD_TIME is out! stop record!");
                // At the cap the count is 29, so the saved length is 30; eventData is not read, so
                // null is passed.
                OnPointerUp(null);
            }
            yield return 0;
        }
        
        private void SetTipsText(int time)
        {
            this.InfoText.text = time.ToString();
            this.TipsText.text = Singleton<LanguageSystem>.Instance.getText("MicroPhoneBtn", "voice_input");
            // Adds one dot after 0.33 s and a second after 0.66 s; the next tick resets the text
            // to the bare prompt, so the dots repeat each second.
            M6Main.Instance.DelayExecute(0.33f, () => 
            {
                this.TipsText.text = this.TipsText.text + ".";
                M6Main.Instance.DelayExecute(0.33f, () =>
                {
                    this.TipsText.text = this.TipsText.text + ".";
                });
            });
        }
    }
}
