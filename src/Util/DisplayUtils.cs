/*
 * Builds and arranges UI objects, mostly a digit string made from a prefab per character. Each
 * character instance shows only its child named after that character, and a horizontal layout
 * group lines the instances up. Other helpers reparent and reset transforms, toggle children, set
 * layers recursively, and destroy children.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Util
{
    public static class DisplayUtils
    {
        #region Number
        public static GameObject CreateStrGameObj(string prefabPath, string value)
        {
            GameObject go = new GameObject { name = "Num" };
            // An empty or null value, or a prefab that fails to load, gives back an empty holder
            // with no children.
            if (string.IsNullOrEmpty(value))
            {
                MLogger.LogWarning("创建空字符", null);
                return go;
            }

            var prefab = Resources.Load(prefabPath) as GameObject;
            if (prefab == null)
            {
                MLogger.LogError("创建字符找不到预设: " + prefabPath, null);
                return go;
            }

            return CreateStrGameObj(prefab, value);
        }

        /// <summary>
        /// Expects a non-empty value, because chars[0] is read before the loop. Adding the layout
        /// group gives the new object a RectTransform, which the cast at 47 relies on.
        /// </summary>
        public static GameObject CreateStrGameObj(GameObject prefab, string value)
        {
            GameObject go = new GameObject { name = "Num" };

            char[] chars = value.ToCharArray();
            int len = chars.Length;

            var HLG = go.AddComponent<HorizontalLayoutGroup>();
            HLG.childAlignment = TextAnchor.MiddleCenter;

            var num0 = GameObject.Instantiate(prefab) as GameObject;
			num0.name = "0";
            setCharValue(num0, chars[0]);
            num0.transform.SetParent(go.transform);
            // The width is the first instance's width times the character count, so three
            // characters of 20x30 make a holder of 60x30.
            Vector2 size = ((RectTransform)num0.transform).sizeDelta;
            ((RectTransform)go.transform).sizeDelta = new Vector2(size.x * len, size.y);
            for (int i = 1; i < chars.Length; ++i)
            {
                var num = GameObject.Instantiate(prefab) as GameObject;
				num.name = string.Empty + i;
                setCharValue(num, chars[i]);
                num.transform.SetParent(go.transform);
            }

            return go;
        }

        /// <summary>
        /// The prefab needs one child named after each character it can show. The matching child
        /// stays active and every other child is hidden.
        /// </summary>
        private static void setCharValue(GameObject go, char value)
        {
            var node = go.transform.Find(value.ToString());
            if (node)
            {
                ActiveAllChild(go.transform, false, new Transform[] { node });
            }
            else
            {
                MLogger.LogError("创建字符失败: " + value, null);
            }
        }
        #endregion

        // 从后向前遍历，避免gameObject隐藏后枚举异常
        public static void ActiveAllChild(Transform parent, bool active, params Transform[] exceptions)
        {
            // Children found in exceptions get the opposite of active.
            var si = parent.childCount;
            while (si-- > 0)
            {
                var tf = parent.GetChild(si);
                var value = active;
                if (exceptions != null && exceptions.Contains(tf))
                    value = !value;
                tf.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// A null parent keeps the current parent, but the scale, rotation and position are still
        /// reset.
        /// </summary>
        public static void SetParentTo(this Transform child, Transform parent)
        {
            if (parent != null)
                child.SetParent(parent);
            child.localScale = Vector3.one;
            child.localEulerAngles = Vector3.zero;
            if (child is RectTransform)
                child.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            else
                child.localPosition = Vector3.zero;
        }

        public static GameObject CreateUiToParent(string prefabPath, Transform parent)
        {
            UnityEngine.Object prefab = Resources.Load(prefabPath);
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            SetParentTo(go.transform, parent);
            return go;
        }

        /// <summary>
        /// Goes down depth-first, so every descendant gets the layer.
        /// </summary>
        public static void SetGameObjectLayer(this GameObject go, int layer)
        {
            go.layer = layer;
            var tr = go.transform;
            var si = tr.childCount;
            while (si-- > 0)
                SetGameObjectLayer(tr.GetChild(si).gameObject, layer);
        }

        public static void DestoryAllChildren(Transform tf)
        {
            // Destroy only takes effect at the end of the frame, so each child is detached first
            // to make childCount drop and let the loop end.
            while (tf.childCount > 0)
            {
                var child = tf.GetChild(0);
                child.SetParent(null);
                GameObject.Destroy(child.gameObject);
            }
        }
    }
}
