/*
 * Fills one row of the abattoir ranking list from a member record, and colors every text field by
 * rank when asked.
 */
using UnityEngine;

using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Event;
using UI = UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    public class AbattoirRankDetail : MonoBehaviour
    {
        public GameObject VipGO;

        public UI.Text LevelText;

        public UI.Text NameText;

        public UI.Text BattleNumText;

        public UI.Text ScoreText;

        public UI.Text RankText;

        /// <summary>
        /// info must be non-null, because every field is read from it without a check.
        /// </summary>
        public void Init(AbattoirMemberVO info,bool showColor)
        {
            // A VIP level above zero switches the badge from VIP to VIP2, and the digit sprite is
            // loaded from icon/VipNum/ plus the level.
            if (info.viplv > 0)
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(false);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(true);

            }
            else
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(true);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(false);

            }
            VipGO.transform.FindChild("Num/0").GetComponent<UI.Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + info.viplv);

            // Without showColor every row uses this default color. With it, ranks 1, 2 and 3 each
            // get their own color (rank 3 matches the default), and every other rank uses #FFFFFF.
            var colorStr = "#57F10B";
            if (showColor) 
            {
                if (info.rank == 1)
                {
                    colorStr = "#FF7800";
                }
                else if (info.rank == 2)
                {
                    colorStr = "#E30BFD";
                }
                else if (info.rank == 3)
                {
                    colorStr = "#57F10B";
                }
                else
                {
                    colorStr = "#FFFFFF";
                }
            }


            // Each field is wrapped in a rich-text color tag, so rank 2 with showColor and level
            // 30 gives <color=#E30BFD>LV30</color>.
            LevelText.text = string.Format("<color={0}>LV{1}</color>", colorStr , info.lv);
            NameText.text = string.Format("<color={0}>{1}</color>", colorStr, info.name);
            BattleNumText.text = string.Format("<color={0}>{1}</color>", colorStr, info.fightVal);
            ScoreText.text = string.Format("<color={0}>{1}</color>", colorStr, info.score);
            RankText.text = string.Format("<color={0}>第{1}名</color>", colorStr, info.rank);
        }
    }
}
