/*
 * Declares the recharge scene's view, a SceneBase bound to its prefab that exposes diamond labels,
 * a VIP slider and a Grid object. It has no logic of its own, so showing and closing follow
 * SceneBase.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Recharge
{
    [RequirePrefab("GUI/Recharge/RechargeView")]
    public class RechargeView : SceneBase
    {
        public Text diamondText1;
        public Text diamondText2;
        public Text diamondNumText;
        public Slider VipSlider;
        public GameObject Grid;
    }
}
