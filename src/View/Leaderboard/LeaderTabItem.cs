/*
 * Tab entry for a SelectBar: it tints its "Image" child yellow when selected and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Leaderboard
{
    public class LeaderTabItem : SelectItem
    {
        #region field
        Image _image;
        #endregion
        #region MonoBehaviour method
        void Awake()
        {
            _image = transform.FindChild("Image").GetComponent<Image>();
        }
        #endregion
        #region public method
        /// <summary>
        /// _image is looked up in Awake, so this must not be called before Awake runs.
        /// </summary>
        public override void SetSelected(bool flag)
        {
            _image.color = flag ? Color.yellow : Color.white;
        }
        #endregion
    }
}
