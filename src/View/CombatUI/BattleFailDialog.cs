/*
 * Shows a battle-fail dialog that grades six development areas (three artifact kinds,
 * strengthening, skills and gem inlay) with a rank from S to D, or greys out an area whose module
 * the player has not unlocked yet. Awake fills in the localized labels, and Init then wires the
 * Back button and runs one scorer per area. Each scorer reduces player or equipment data to one
 * number and compares it with the d/c/b/a cutoffs of that area's DevelopScoreVO to pick a rank
 * from 1 to 5. SetLevel then draws that rank. Clicking an unlocked area opens the matching
 * controller screen and closes the dialog.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/BattleFailDialog")]
    public class BattleFailDialog : DialogBase
    {
        /// <summary>
        /// Explicit and implicit values run Level = 1 up to Understand = 10 and serve as the sid
        /// passed to getDevelopBySid. For artifacts, the member name is also appended to
        /// "FunctionGrid/" to find the grid child, so renaming a member breaks that lookup.
        /// </summary>
        public enum DevelopScoreEnum
        {
            Level = 1,
            Skill,
            Streng,
            Mosaic,
            Reforge,
            Likewise,
            Eternal,
            Mount,
            Meridian,
            Understand,
        }

        /// <summary>
        /// Indexed by rank: 1 gives "S" and 5 gives "D". Index 0 is never read, because rank 0
        /// takes the greyed branch of SetLevel.
        /// </summary>
        private string[] RankIcon = new string[] { string.Empty, "S", "A", "B", "C", "D" };

        public void Init()
        {
            // Clearing listeners first leaves the Back button with exactly one CloseDlg handler.
            transform.FindChild("Back").GetComponent<Button>().onClick.RemoveAllListeners();
            transform.FindChild("Back").GetComponent<Button>().onClick.AddListener(CloseDlg);
            SetAtrifact(DevelopScoreEnum.Likewise);
            SetAtrifact(DevelopScoreEnum.Eternal);
            SetAtrifact(DevelopScoreEnum.Mount);
            SetStreng();
            SetSkill();
            SetMosaic();
        }

        protected override void Awake()
        {
            // Turns off closing by tapping the mask; it is assigned before base.Awake runs.
            isClickMaskClose = false;
            base.Awake();
            transform.FindChild("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("combatUI", "battleFailTitle");
            transform.FindChild("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("combatUI", "battleFailTips");
            transform.FindChild("CloseTips").GetComponent<Text>().text = LanguageSystem.Instance.getText("RankActiveDialog", "closeTips");
            transform.FindChild("FunctionGrid/Likewise/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "likewise");
            transform.FindChild("FunctionGrid/Eternal/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "eternal");
            transform.FindChild("FunctionGrid/Mount/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "mount");
            transform.FindChild("FunctionGrid/Streng/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "streng");
            transform.FindChild("FunctionGrid/Skill/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "skill");
            transform.FindChild("FunctionGrid/Mosaic/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "mosaic");
        }

        private void CloseDlg()
        {
            close();
        }

        void SetAtrifact(DevelopScoreEnum type)
        {
            // The cutoffs are fetched before the type is checked, so an invalid type still
            // performs this lookup.
            DevelopScoreVO develop = StaticHttpData.Instance.getDevelopBySid((int)type);
            GameObject icon = transform.FindChild("FunctionGrid/" + type).gameObject;
            int totalLevel = 0;
            switch (type)
            {
                case DevelopScoreEnum.Likewise:
                    // Below the module's unlock level the area is greyed and returns before any
                    // click handler is attached, so it does nothing when clicked.
                    if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Likewise).unlock_lv)
                    {
                        SetLevel(icon, 0);
                        return;
                    }
                    // Only the last two digits of the stored value are graded; for example 1234 %
                    // 100 gives 34.
                    totalLevel = UserModel.Instance.Likewise % 100;
                    icon.GetComponent<Button>().onClick.AddListener(delegate 
                    {
                        AttributeController.Instance.Show(ArtifactType.likewise);
                        CloseDlg();
                    });
                    break;
                case DevelopScoreEnum.Eternal:
                    // Eternal is gated by the Understand module's unlock level, not an Eternal
                    // one.
                    if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Understand).unlock_lv)
                    {
                        SetLevel(icon, 0);
                        return;
                    }
                    totalLevel = UserModel.Instance.Eternal % 100;
                    icon.GetComponent<Button>().onClick.AddListener(delegate 
                    {
                        AttributeController.Instance.Show(ArtifactType.eternal);
                        CloseDlg();
                    });
                    break;
                case DevelopScoreEnum.Mount:
                    if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mount).unlock_lv)
                    {
                        SetLevel(icon, 0);
                        return;
                    }
                    totalLevel = UserModel.Instance.Mount % 100;
                    icon.GetComponent<Button>().onClick.AddListener(delegate 
                    {
                        AttributeController.Instance.Show(ArtifactType.mount);
                        CloseDlg();
                    });
                    break;
                // A non-artifact type logs an error and leaves totalLevel at 0, which still falls
                // into the ladder below and normally yields rank 5.
                default:
                    MLogger.LogError("type is not atrifact", null);
                    break;
            }
            // The cutoffs are inclusive upper bounds checked from d upward, and the first match
            // wins. For example, with d=10, c=20, b=30 and a=40, a total of 25 gives rank 3 (B),
            // and a total of 41 passes every cutoff and gives rank 1 (S).
            int rank;
            if (totalLevel <= develop.d)
            {
                rank = 5;
            }
            else if (totalLevel <= develop.c)
            {
                rank = 4;
            }
            else if (totalLevel <= develop.b)
            {
                rank = 3;
            }
            else if (totalLevel <= develop.a)
            {
                rank = 2;
            }
            else
            {
                rank = 1;
            }

            SetLevel(icon, rank);
        }

        void SetStreng()
        {
            GameObject icon = transform.FindChild("FunctionGrid/Streng").gameObject;
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
            {
                SetLevel(icon, 0);
                return;
            }

            icon.GetComponent<Button>().onClick.AddListener(delegate 
            {
                ForgeController.Instance.InitForgeWithOutWeapon();
                CloseDlg();
            });
            int totalLevel = 0;
            // Covers equipment parts 0 through 9 by casting the index to EquipmentPart; empty
            // slots add nothing.
            for (int i = 0; i < 10; i++)
            {
                EquipmentVO item =
                    EquipmentModel.Instance.EquipmentByPart((EquipmentPart)i);
                if (item == null)
                {
                    continue;
                }
                totalLevel += EquipmentModel.Instance.EquipmentByPart((EquipmentPart)i).Level;
            }
            DevelopScoreVO develop = StaticHttpData.Instance.getDevelopBySid((int)DevelopScoreEnum.Streng);

            // Divides by a fixed 10 whatever the number of filled slots. For example, three items
            // at levels 20, 30 and 40 give 90 / 10 = 9, so empty slots pull the grade down.
            int level = totalLevel / 10;
            int rank;
            if (level <= develop.d)
            {
                rank = 5;
            }
            else if (level <= develop.c)
            {
                rank = 4;
            }
            else if (level <= develop.b)
            {
                rank = 3;
            }
            else if (level <= develop.a)
            {
                rank = 2;
            }
            else
            {
                rank = 1;
            }
            SetLevel(icon, rank);
        }

        /// <summary>
        /// Skills have no unlock gate, so this area always gets a rank from 1 to 5 and is never
        /// greyed.
        /// </summary>
        void SetSkill()
        {
            GameObject icon = transform.FindChild("FunctionGrid/Skill").gameObject;
            icon.GetComponent<Button>().onClick.AddListener(delegate 
            {
                MartialController.Instance.Show();
                CloseDlg();
            });
            // Maps owned skill ids to their config entries and drops any id that GetSkill returns
            // null for.
            SkillVO[] skills =
                UserModel.Instance.Skills.Select(
                    skillId => StaticHttpData.Instance.GetSkill(skillId))
                         .Where(
                             skill => skill != null).ToArray();
            int totalLevel = 0;
            for (int i = 0; i < skills.Length; i++)
            {
                // Skills whose unlock level is above the player's add nothing but still count in
                // the divisor. For example, levels 6 and 4 plus one locked skill give (6 + 4) / 3
                // = 3.
                if (UserModel.Instance.Level < skills[i].unlock)
                {
                    continue;
                }
                totalLevel += skills[i].level;
            }
            DevelopScoreVO develop = StaticHttpData.Instance.getDevelopBySid((int)DevelopScoreEnum.Skill);
            // With no skills the average is set to 0 instead of dividing by zero, which gives rank
            // 5 when d is at least 0.
            int level = skills.Length > 0 ? totalLevel / skills.Length : 0;
            int rank;
            if (level <= develop.d)
            {
                rank = 5;
            }
            else if (level <= develop.c)
            {
                rank = 4;
            }
            else if (level <= develop.b)
            {
                rank = 3;
            }
            else if (level <= develop.a)
            {
                rank = 2;
            }
            else
            {
                rank = 1;
            }
            SetLevel(icon, rank);
        }

        public void SetMosaic()
        {
            GameObject icon = transform.FindChild("FunctionGrid/Mosaic").gameObject;
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
            {
                SetLevel(icon, 0);
                return;
            }

            icon.GetComponent<Button>().onClick.AddListener(delegate
            {
                // The forge is initialized before MosaicBtn is called, and the dialog closes only
                // after both steps.
                ForgeController.Instance.InitForgeWithOutWeapon();
                ForgeController.Instance.MosaicBtn();
                CloseDlg();
            });
            int totalLevel = 0;
            for (int i = 0; i < 10; i++)
            {
                EquipmentVO item =
                    EquipmentModel.Instance.EquipmentByPart((EquipmentPart)i);
                if (item == null)
                {
                    continue;
                }
                // Gem power is summed, not averaged, so its cutoffs are on a different scale from
                // the Streng level average.
                totalLevel += EquipmentModel.Instance.EquipmentByPart((EquipmentPart)i).gemPower;
            }
            DevelopScoreVO develop = StaticHttpData.Instance.getDevelopBySid((int)DevelopScoreEnum.Mosaic);
            int rank;
            if (totalLevel <= develop.d)
            {
                rank = 5;
            }
            else if (totalLevel <= develop.c)
            {
                rank = 4;
            }
            else if (totalLevel <= develop.b)
            {
                rank = 3;
            }
            else if (totalLevel <= develop.a)
            {
                rank = 2;
            }
            else
            {
                rank = 1;
            }
            SetLevel(icon, rank);
        }

        /// <summary>
        /// Expects the icon to have "Rank", "Icon/Image" and "Name" children. A positive rank shows
        /// the rank sprite, clears the grey material and tints the name orange; rank 0 hides the
        /// rank, applies the grey material and tints the name grey.
        /// </summary>
        void SetLevel(GameObject icon, int rank)
        {
            if (rank > 0)
            {
                icon.transform.FindChild("Rank").gameObject.SetActive(true);
                // Loads the sprite from Resources at "icon/RankIcon/" plus the letter, for example
                // "icon/RankIcon/B" for rank 3.
                icon.transform.FindChild("Rank").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/RankIcon/" + RankIcon[rank]);
                // Setting the material to null undoes a grey material that an earlier SetLevel
                // call may have applied.
                icon.transform.FindChild("Icon/Image").GetComponent<Image>().material = null;
                icon.transform.FindChild("Name").GetComponent<Text>().color = new Color(1.0f, 0.47f, 0.0f);
            }
            else
            {
                // The grey material is loaded from Resources on every greyed call rather than
                // being cached.
                Material greyMaterial = Resources.Load<Material>("Materials/Grey Material");
                icon.transform.FindChild("Rank").gameObject.SetActive(false);
                icon.transform.FindChild("Icon/Image").GetComponent<Image>().material = greyMaterial;
                icon.transform.FindChild("Name").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
    }
}
