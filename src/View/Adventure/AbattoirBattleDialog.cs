/*
 * Shows the two sides of a found match for a short time and then hands control back. Init places
 * one member card per non-god-head unit into the top or bottom grid by camp, and fills each card
 * through SetUnit. It then titles the dialog by match type and schedules the caller's callback,
 * followed by close(), after a 2.0 delay.
 */
using DG.Tweening;
using System;
using UnityEngine;

using Common = Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using UI = UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirBattleDlg")]
    public class AbattoirBattleDlg : DialogBase
    {
        public GameObject TopGrid;

        public GameObject BottomGrid;

        /// <summary>
        /// Units with camp 1 go to TopGrid and every other camp value goes to BottomGrid. callback
        /// must be non-null, because it is invoked unguarded when the delay fires.
        /// </summary>
        public void Init(Combat.Data.UnitInfo[] UnitData, AbattoirMatchDialog.MathDlgType type, Action callback)
        {
            for (int i = 0; i < UnitData.Length; i++)
            {
                // God-head units get no card, so the grids can hold fewer cards than UnitData has
                // entries.
                if (UnitData[i].IsGodHead)
                {
                    continue;
                }
                GameObject go = UnitData[i].camp == 1 ? TopGrid : BottomGrid;
                GameObject MemberGO = DisplayUtils.CreateUiToParent("GUI/Adventure/Abattoir/AbattoirMemberDetail", go.transform);
                SetUnit(MemberGO, UnitData[i]);
            }
            // Only the two MathDlgType values exist, and each one takes its title from a different
            // language table.
            switch (type)
            {
                case AbattoirMatchDialog.MathDlgType.Abattoir:
                    transform.FindChild("Title").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "title");
                    break;
                case AbattoirMatchDialog.MathDlgType.ManorFight:
                    transform.FindChild("Title").GetComponent<UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "ManorName");
                    break;
            }
            
            // The callback runs before close(), so it executes while this dialog still exists.
            M6Main.Instance.DelayExecute(2.0f, () =>
            {
                callback();
                close();
            });
        }

        protected override void Awake()
        {
        }

        void SetUnit(GameObject GO, Combat.Data.UnitInfo data)
        {
            string path;
            // Sex codes map to head icons, and any code outside the three known ones falls back to
            // the man icon, the same as MAN.
            switch (data.sex)
            {
                case (int)SocietyConfig.Sex.MAN:
                    path = "icon/man_74";
                    break;
                case (int)SocietyConfig.Sex.WOMAN:
                    path = "icon/woman_74";
                    break;
                case (int)SocietyConfig.Sex.BARBARIAN:
                    path = "icon/barbarian_74";
                    break;
                default:
                    path = "icon/man_74";
                    break;
            }
            GO.transform.FindChild("HeadIcon/Head").GetComponent<UI.Image>().overrideSprite = Resources.Load<Sprite>(path);

            // A null or empty society name shows a fixed placeholder; otherwise the name is
            // wrapped in brackets, so Wolves becomes [Wolves].
            GO.transform.FindChild("SocietyText").GetComponent<UI.Text>().text = string.IsNullOrEmpty(data.sociatyName) ? "[暂无工会]" : string.Format("[{0}]", data.sociatyName);

            GO.transform.FindChild("NameText").GetComponent<UI.Text>().text = data.name;

            GO.transform.FindChild("Vip/Num").GetComponent<ImgStrView>().SetValue(data.viplv);

            GO.transform.FindChild("LevelText").GetComponent<UI.Text>().text = string.Format("Lv.{0}", data.lv);
        }


    }
}
