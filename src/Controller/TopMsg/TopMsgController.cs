/*
 * Shows short-lived messages and item fly animations on the top message layer. The layer is found
 * by tag every time container is read, not cached. A message is a new Text object that is
 * destroyed after MsgSeconds. An item move is a coroutine on M6Main that waits, slides the item
 * toward a local position and then destroys it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.Controller.TopMsg
{
    /// <summary>
    /// 顶层提示：飘字消息、物品飞入背包，放在 TopMsgLayer
    /// </summary>
    public class TopMsgController : Singleton<TopMsgController>
    {
        /// <summary>
        /// 消息停留秒数
        /// </summary>
        public float MsgSeconds = 2f;

        /// <summary>
        /// 容器（顶层）
        /// </summary>
        public Transform container
        {
            get { return GameObject.FindWithTag(LayerTagNames.TopMsgLayer).transform; }
        }

        /// <summary>
        /// 飘一条消息
        /// </summary>
        public void showMsg(string msg)
        {
            GameObject obj = new GameObject("TopMsg");
            obj.transform.SetParent(container);
            obj.AddComponent<Text>().text = msg;
            // The delayed Destroy removes the message after MsgSeconds with no further
            // bookkeeping.
            Object.Destroy(obj, MsgSeconds);
        }

        /// <summary>
        /// 物品移到顶层，等 delay 秒后在 duration 秒内移到 target（本地坐标），然后消失
        /// </summary>
        public void ShowItemMove(GameObject item, Vector3 target, float duration, float delay)
        {
            // SetParent keeps the world position, so the slide starts where the item was and
            // target is read in the container's local space.
            item.transform.SetParent(container);
            M6Main.Instance.StartCoroutine(move(item, target, duration, delay));
        }

        private IEnumerator move(GameObject item, Vector3 target, float duration, float delay)
        {
            yield return new WaitForSeconds(delay);
            // The start point is read after the delay, so a position change made during the delay
            // becomes the start.
            Vector3 from = item.transform.localPosition;
            // The loop stops early if the item is destroyed meanwhile. Example: with duration 0.5,
            // at t 0.25 the item is halfway. The last frame can end short of target because the
            // item is destroyed right after, and a zero duration skips the slide.
            for (float t = 0; t < duration && item != null; t += Time.deltaTime)
            {
                item.transform.localPosition = Vector3.Lerp(from, target, t / duration);
                yield return null;
            }
            if (item != null)
            {
                Object.Destroy(item);
            }
        }
    }
}
