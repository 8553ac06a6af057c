/*
 * Receives pointer-down and pointer-up events from the UI event system through its handler
 * interfaces, but both handler bodies are empty, so presses on this object start no action here.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Huds
{
    public class UnitSkillTips : MonoBehaviour, IPointerUpHandler, IEventSystemHandler, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
