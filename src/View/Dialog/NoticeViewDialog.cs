/*
 * Shows a notice dialog filled from a server request. The title, date and content come from the
 * response's notice object, and the content is laid out in a generated text element inside
 * RectForm. An optional banner image goes above the text. The image is cached on disk under the
 * notice title, so a later open with the same title reads the file instead of downloading it.
 * SetText must run before SetTextPos, because SetTextPos reads the text element and its measured
 * height to place the text and size RectForm.
 */
using System.Collections;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Platform;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Notice/NoticeDialog")]
    public class NoticeViewDialog : DialogBase
    {
        public Text TitleText;
        public Text EndText;
        public GameObject RectForm;
        public Button CloseBtn;

        private Text _contentText;
        private string _titleString;
        /// <summary>
        /// Height the content needs at a width of 368. SetText measures it and SetTextPos uses it
        /// to size RectForm.
        /// </summary>
        private float TextHeight;

        protected override void Awake()
        {
            string s = ResourceManager.GetPath(false, true, "Notice/zi_youxigonggao");
            CachedTransform.Find("BG/Title").GetComponent<Image>().sprite = Resources.Load<Sprite>(s);

        }

        public void Init()
        {
            var url = SppRootConfig.SPPURLROOT + "?act=Index.showNotice";

            HTTP.json(url, null, (ret) =>
            {
                // On a failed request the dialog closes itself instead of showing empty fields.
                if (ret.IsError)
                {
                    close();
                    return;
                }
                // An array-shaped notice has no single title, date or content to read, so the
                // dialog is left unfilled.
                if (ret.data["notice"].IsArray) return;

                _titleString = ret.data["notice"]["title"].GetType<string>();
                TitleText.text = _titleString;
                // Escaped backslash-n sequences in the server text become real line breaks.
                EndText.text = ret.data["notice"]["date"].GetType<string>().Replace("\\n", "\n");
                SetText(ret.data["notice"]["content"].GetType<string>().Replace("\\n","\n"));
               string imgurl = ret.data["notice"]["imgurl"].GetType<string>();
                // Without an image URL the text is placed at once. With one, placement waits until
                // the image is loaded from the cache or the network.
                if (!string.IsNullOrEmpty(imgurl))
                {
                    LoadImg(imgurl);
                }
                else
                {
                    SetTextPos(false);
                }
            }, true);
            

            // Registered outside the callback, so the dialog can be closed even when the callback
            // returned early.
            CloseBtn.onClick.AddListener(close);

        }

        private void LoadImg(string url)
        {
            // The cached file is keyed by the notice title, so a new title forces a fresh
            // download.
            if (SFile.check_file_exsit("NoticeImg/" + _titleString))
            {
                LoadImgFromFile();
            }
            else
            {
             StartCoroutine(LoadSingle(url));
            }
        }

        private void LoadImgFromFile()
        {
            if (!SFile.check_file_exsit("NoticeImg/" + _titleString)) return;

            RawImage image = new GameObject("NoticeImg").AddComponent<RawImage>();
            // LoadImage resizes the texture to the decoded image, and the 368 by 130 box is then
            // applied to the RawImage's rect.
            Texture2D texture = new Texture2D(368, 130, TextureFormat.ARGB32, false);
            texture.LoadImage(SFile.file_get_contents_byte("NoticeImg/" + _titleString));
            image.texture = texture;

            RectTransform rect = image.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(368f, 130f);
            // Top-centre anchors and pivot pin the image to the top edge of RectForm.
            Vector2 anchorValue = new Vector2(0.5f, 1f);
            rect.anchorMin = anchorValue;
            rect.anchorMax = anchorValue;
            rect.pivot = anchorValue;

            DisplayUtils.SetParentTo(image.transform, RectForm.transform);

            SetTextPos(true);
        }

       

        private void SetTextPos(bool hasImg)
        {
            if (hasImg)
            {
                // The 130-high image fills the top, so the text starts 140 down and RectForm grows
                // by the same 140. For example, a TextHeight of 200 gives a height of 340.
                _contentText.transform.localPosition = new Vector3(0f, -140);

                Vector2 _tempsize= RectForm.GetComponent<RectTransform>().sizeDelta;
                RectForm.GetComponent<RectTransform>().sizeDelta = new Vector2(_tempsize.x, 140+TextHeight);
            }
            else
            {
                _contentText.transform.localPosition = Vector3.zero;
                Vector2 _tempsize = RectForm.GetComponent<RectTransform>().sizeDelta;
                RectForm.GetComponent<RectTransform>().sizeDelta = new Vector2(_tempsize.x, TextHeight);
            }
        }

        private IEnumerator LoadSingle(string url)
        {
            // Polls once per frame until the download finishes. On error it only logs, and
            // SetTextPos is not called.
            WWW www = new WWW(url);
            while (!www.isDone)
                yield return null;
            if (www.error != null && www.isDone)
            {
                MLogger.LogError(www.error);
            }
            else
            {
              SaveNoticeImg(www);
            }
            www.Dispose();
        }

        private void SaveNoticeImg(WWW wwwItem)
        {
            // Every cached notice image is deleted before the new one is written, so the folder
            // holds only the current title's file. LoadImgFromFile then reads that file back.
            SFile.DeleteAllFilesInDictionary("NoticeImg/");
            SFile.file_write_contents("NoticeImg/" + _titleString, wwwItem.bytes);
            LoadImgFromFile();
        }


        private void SetText(string content)
        {
            Text text = new GameObject("content").AddComponent<Text>();
            Outline outLine = text.gameObject.AddComponent<Outline>();
            text.text = content;
            // Font, size and line spacing are copied from EndText so the generated content matches
            // it.
            text.font = EndText.font;
            text.fontSize = EndText.fontSize;
            text.lineSpacing = EndText.lineSpacing;
            text.color=Color.white;
            outLine.effectColor=Color.black;
            // A 1000-high box lets preferredHeight measure the wrapped text at the fixed 368 width
            // before the rect shrinks to that height.
            text.GetComponent<RectTransform>().sizeDelta = new Vector2(368, 1000f);
           TextHeight = text.preferredHeight;
           text.GetComponent<RectTransform>().sizeDelta = new Vector2(368, TextHeight);
           

            _contentText = text;
            RectTransform rect = _contentText.GetComponent<RectTransform>();
            Vector2 anchorValue = new Vector2(0.5f, 1f);
            rect.anchorMin = anchorValue;
            rect.anchorMax = anchorValue;
            rect.pivot = anchorValue;

            DisplayUtils.SetParentTo(text.transform, RectForm.transform);



        }


    }
}
