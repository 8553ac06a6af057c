/*
 * Shows combat results as a short rich-text log. Reward data becomes queued lines, item icons and
 * package updates, and a coroutine started in Start drains the queue in batches. Each batch
 * replaces the text, slides in from above and starts fading five seconds after arriving; a newer
 * batch cancels a pending fade. Lines queued while a batch slides in wait until the slide
 * finishes.
 */
using Galletor.Hunter.Combat.Data;
using DG.Tweening;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Combat.Huds {
    public class CombatLogPanel : MonoBehaviour {
        /// <summary>
        /// Drops the oldest lines until fewer than five remain, so the queue holds at most five.
        /// Example: with five queued, the first is removed before the new one is added. With no
        /// args the format is stored as-is, so text containing braces is not passed to
        /// string.Format.
        /// </summary>
        public void AppendLine(string format, params object[] args) {
            while (mTextList.Count >= 5) {
                mTextList.RemoveAt(0);
            }

            if (args.Length == 0)
                mTextList.Add(format);
            else
                mTextList.Add(string.Format(format, args));
        }

        /// <summary>
        /// Each positive gold, exp or smelting value adds a coloured log line and a plain line for
        /// the HUD text. Item icons fly only while the combat UI view is active, but item log lines
        /// are always added. Every icon from one call starts at the same x: sign times count times
        /// 30, e.g. 3 items give 90 and 4 items give -120. The package is updated once after the
        /// loop. A null reward returns before the package change is applied.
        /// </summary>
        public void ShowReward(RewardInfo reward, PackageChangeVO pcv) {
            if (reward == null)
                return;
            string str = string.Empty;
            if (reward.gold > 0)
            {
                AppendLine("金币<color=#00ff00>+{0}</color>", reward.gold);
                str += "金币+" + reward.gold + "\n";
            }

            if (reward.exp > 0) {
                AppendLine("经验<color=#00ff00>+{0}</color>", reward.exp);
                str += "经验+" + reward.exp + "\n";
            }

            if (reward.smelting > 0) {
                AppendLine("熔炼值<color=#00ff00>+{0}</color>", reward.smelting);
                str += "熔炼值+" + reward.smelting + "\n";
            }

            if (pcv != null) {
                foreach (var item in pcv.addItems) {
                    if (CombatUIController.Instance.View.isActiveAndEnabled) {
                        var go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Singleton<TopMsgController>.Instance.container);
                        go.GetComponent<ItemIconView>().Init(item, null);
                        int sign = pcv.addItems.Length % 2 == 0 ? -1 : 1;
                        go.transform.localPosition = new Vector3(sign * pcv.addItems.Length * 30, 0);
                        go.transform.localScale = Vector3.one;

                        Singleton<TopMsgController>.Instance.ShowItemMove(go, new Vector3(60, -400f), 0.5f, 0.5f);
                    }
                    
                    AppendLine("获得 {0}", getTintItemNameById(item.itemId));
                }

                Singleton<PackageModel>.Instance.ModifyPackage(pcv);
            }

            HUDController.Instance.ShowCombatGetText(str);
        }

        /// <summary>
        /// Adds the task header line before the reward lines, so both land in the same batch when
        /// drained together.
        /// </summary>
        public void ShowTaskReward(QuestVO quest, RewardInfo reward, PackageChangeVO pcv) {
            if (quest == null)
                return;

            AppendLine("任务完成：<color=orange>" + quest.name + "</color>");

            ShowReward(reward, pcv);
        }

        #region Private Methods
        /// <summary>
        /// Lines waiting for the next batch; run clears the list after reading it.
        /// </summary>
        private readonly List<string> mTextList = new List<string>();
        private Text mText;
        /// <summary>
        /// Kept so that the next batch can kill a fade that is still scheduled.
        /// </summary>
        private Tween mFadeTween;

        protected void Awake() {
            mText = transform.Find("Text - Log").GetComponent<Text>();
            mText.text = string.Empty;
            // Separate material instance, so fading the log text leaves other text using the
            // default material unchanged.
            mText.material = new Material(mText.defaultMaterial);
        }

        protected void Start() {
            StartCoroutine(run());
        }

        /// <summary>
        /// Quality indexes the five colours, so it is expected to be in 0–4; for example, quality 1
        /// gives #00ff00. An unknown id gives an empty name.
        /// </summary>
        private string getTintItemNameById(int id) {
            var item = Singleton<StaticHttpData>.Instance.GetItem(id);
            if (item == null)
                return string.Empty;

            var itemName = item.name;
            var qualityColors = new string[] { "#ffffff", "#00ff00", "#0000ff", "#7700ff", "#ff7700" };
            var hexColor = qualityColors[item.quality];
            return string.Format("<color={0}>{1}</color>", hexColor, itemName);
        }

        /// <summary>
        /// Polls every frame while the queue is empty. Otherwise it joins the lines, clears the
        /// queue, resets alpha, and raises the text by twice its height. It then tweens back to
        /// zero in 0.5 s and waits for that tween to finish. On completion it schedules a 0.5 s
        /// fade after a 5 s delay. Example: height 100 at rest starts at y 200.
        /// </summary>
        private IEnumerator run() {
            while (true) {
                if (mTextList.Count == 0) {
                    yield return null;
                    continue;
                }

                var buffer = new StringBuilder();
                foreach (var text in mTextList) {
                    buffer.AppendLine(text);
                }

                mTextList.Clear();

                mText.material.color = Color.white;
                mText.rectTransform.anchoredPosition = new Vector3(
                    mText.rectTransform.anchoredPosition.x,
                    mText.rectTransform.anchoredPosition.y + mText.rectTransform.sizeDelta.y * 2
                );

                mText.text = buffer.ToString();

                if (mFadeTween != null)
                    mFadeTween.Kill();

                yield return mText.rectTransform.DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() => {
                    mFadeTween = mText.material.DOFade(0, 0.5f).SetDelay(5f);
                }).WaitForCompletion();
            }
        }
        #endregion


    }
}
