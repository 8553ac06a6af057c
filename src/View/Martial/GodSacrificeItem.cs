/*
 * Icon for one god stone. SetGodStone shows the stone's sprite and level, greys the icon out when
 * the level is below 1, and binds a click that opens GodSacrificeDialog with the stone's id and
 * exp.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Attribute;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Martial
{
    public class GodSacrificeItem : MonoBehaviour
    {
        public Image GodStoneImg;
        public Text LevelText;
        private GodSacrificeVO _godStoneInfo;
        private int _godStoneExp;

        public void SetGodStone(GodSacrificeVO info, int exp)
        {
            _godStoneInfo = info;
            _godStoneExp = exp;
            GodStoneImg.overrideSprite = Resources.Load<Sprite>("icon/Sacrifice/shenshi_"+_godStoneInfo.data_type);
            LevelText.text = String.Format("Lv.{0}", _godStoneInfo.lv);
            if (_godStoneInfo.lv < 1)
            {
                var material = Resources.Load<Material>("Materials/Grey Material");
                GodStoneImg.material = material;
            }
            else
            {
                GodStoneImg.material = null;
            }
            GodStoneImg.GetComponent<Button>().onClick.RemoveAllListeners();
            GodStoneImg.GetComponent<Button>().onClick.AddListener(ClickStone);
        }

        /// <summary>
        /// SetGodStone is passed as the dialog's callback, so level and exp changes made in the
        /// dialog redraw this icon.
        /// </summary>
        private void ClickStone()
        {
            DialogSystem.Instance.ShowGodSacrificeDialog(_godStoneInfo.id, _godStoneExp, SetGodStone);
        }
    }
}
