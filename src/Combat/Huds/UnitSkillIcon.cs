/*
 * Displays one skill's icon, cooldown timer and unlock state, and shows a rich-text tip when
 * clicked. Assigning Skill moves the Casted subscription to the new skill and loads its sprite,
 * and Update redraws the cooldown each frame from the assigned skill. clickSkill builds the tip
 * from the skill's info, its next level from StaticHttpData and the owner's level. Awake caches
 * the child images that update needs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Huds
{
    public class UnitSkillIcon : MonoBehaviour
    {
        private Text mRemainTimeText;
        private Image mMaskerImage;
        private Image mForegroundImage;

        private UnitSkill mSkill;
        public UnitSkill Skill
        {
            get { return mSkill; }
            set
            {
                if (mSkill == value) return;

                unhook(mSkill);
                hook(value);
                update(value);

                mSkill = value;
            }
        }

        protected void Awake()
        {
            mRemainTimeText = transform.Find("Text - RemainTime").GetComponent<Text>();
            mRemainTimeText.gameObject.SetActive(false);
            mMaskerImage = transform.Find("Image - Masker").GetComponent<Image>();
            mForegroundImage = transform.Find("Image - Foreground").GetComponent<Image>();
            // Reuses a Button already on the prefab after clearing its listeners, so a click only
            // ever calls clickSkill.
            if (gameObject.GetComponent<Button>() == null)
            {
                gameObject.AddComponent<Button>().onClick.AddListener(clickSkill);
            }
            else
            {
                gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                gameObject.GetComponent<Button>().onClick.AddListener(clickSkill);
            }

            //点击技能显示技能信息
        }

        protected void Update()
        {
            // While IsCooldown is true, the timer is hidden and the mask cleared. Otherwise the
            // seconds use Mathf.RoundToInt, which rounds halves to even, so 2.5 shows "2s", and
            // the mask follows CooldownPercent.
            if (mSkill.IsCooldown)
            {
                mRemainTimeText.gameObject.SetActive(false);
                mMaskerImage.fillAmount = 0;
            }
            else
            {
                mRemainTimeText.gameObject.SetActive(true);
                mRemainTimeText.text = string.Format("{0}s", Mathf.RoundToInt(mSkill.Cooldown));
                mMaskerImage.fillAmount = mSkill.CooldownPercent;
            }
        }

        private void hook(UnitSkill skill)
        {
            if (skill == null) return;
            skill.Casted += onSkillCasted;
        }

        private void onSkillCasted()
        {
            // Punches the scale by 0.3 for 0.2 seconds, with vibrato 10 and elasticity 1, as
            // feedback when the skill is cast.
            transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.2f, 10, 1);
        }

        private void unhook(UnitSkill skill)
        {
            if (skill == null) return;
            skill.Casted -= onSkillCasted;
        }

        private void update(UnitSkill skill)
        {
            Sprite spr = Resources.Load<Sprite>("icon/Skills/"+skill.Info.icon);
            //若技能未解锁，显示灰色图标
            if(skill.Info.unlock > skill.Owner.Properties.Level)
            {
                Material m = Resources.Load<Material>("Materials/Grey Material");
                mForegroundImage.material = m;
            }
            // Falls back to a default skill sprite when the icon name has no matching sprite under
            // Resources.
            if (spr == null)
            {
                spr = Resources.Load<Sprite>("Sprites/Skills/skill_1");    
            }
            mForegroundImage.sprite = spr;
        }

        private void clickSkill()
        {
            //若技能不为最大等级，显示下一等级的技能效果
            bool b = mSkill.Info.unlock > mSkill.Owner.Properties.Level;
            // The next level is looked up by next_id. With no next level, only the name, the level
            // or locked marker and the description are shown.
            SkillVO nextSkill = Singleton<StaticHttpData>.Instance.GetSkill(mSkill.Info.next_id);
            string str = string.Empty;
            str += string.Format("<color=#E30BFD>{0}</color>", mSkill.Info.name);
            if (!b)
            {
                str += "  <color=#57F10B>Lv " + mSkill.Info.level+"</color>\n";
            }
            else{
                str += "  <color=#E41401>（未解锁）</color><color=#7E7E7E>\n";
            }
            str += "技能说明：" + mSkill.Info.desc;
            if (!b && nextSkill != null)
            {
                str += "\n下级效果：" + nextSkill.desc;
                string color;
                // Example: at owner level 8 with next unlock 10, the required level shows in red;
                // at level 10 or above it shows in green.
                if (nextSkill.unlock > mSkill.Owner.Properties.Level)
                {
                    color = "#E41401";
                }
                else
                {
                    color = "#57F10B";
                }
                str += "\n需要等级：" + string.Format("<color={0}>{1}级</color>", color, nextSkill.unlock);
                str += "\n消耗技能点：" + mSkill.Info.levelup_misc;
            }
            else if (nextSkill != null)
            {
                // Closes the grey colour tag opened by the locked marker before adding the skill's
                // own unlock level.
                str += "</color>\n";
                str += "解锁等级:" + string.Format("<color=#E41401>{0}级</color>", mSkill.Info.unlock);
            }
            DialogSystem.Instance.ShowTipsDialog(str, 500, null);
        }
    }
}
