/*
 * Shows a sibling object named "Intro" while the pointer is pressed on this element and hides it
 * again on release, so the tip is visible only during the press.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Galletor.Hunter.View.Attribute
{
    public class BattleNumTips : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            (transform.parent.FindChild("Intro")).gameObject.SetActive(true);
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            (transform.parent.FindChild("Intro")).gameObject.SetActive(false);
        }
    }
}
