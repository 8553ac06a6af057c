/*
 * Victory dialog shared by two modes. A tower floor win shows the floor's boss, the damage dealt
 * and the floor's award icons; an endless-challenge win shows the experience and gold gained, both
 * for that floor and in total. Each mode has a static Create that instantiates the prefab through
 * MonoView.Create and fills it with the matching SetData overload. Each SetData toggles GO_Tower
 * and GO_Endless so only one section is visible, and the close button is wired once in OnStart.
 */
using Galletor.Hunter.Model.VO.Common;
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/TowerWinDialog")]
    public class TowerWinDialog : DialogBase
    {
        public Text Txt_Title;
        public Text Txt_Name;
        public Image Img_Monster;
        public Button Btn_Close;
        public Text Txt_Damage;
        public Transform Tf_AwardList;
        public Text Txt_Endless;

        public GameObject GO_Tower;
        public GameObject GO_Endless;

        protected override void Awake()
        {
            LanguageSystem ls = Singleton<LanguageSystem>.Instance;
            // Fixed labels are localized on creation; the title and the Tower section labels do
            // not change between modes.
            CachedTransform.FindChild("Txt_Title").GetComponent<Text>().text = ls.getText("Adventure", "Tower win");
            CachedTransform.FindChild("Tower/Txt_Award").GetComponent<Text>().text = ls.getText("Adventure", "GetAward");
            CachedTransform.FindChild("Tower/Txt_Send").GetComponent<Text>().text = ls.getText("Adventure", "AwardTips");

            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-guanbi-red");
            CachedTransform.Find("Btn_Close/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Btn_Close.onClick.AddListener(close);
        }

        public static TowerWinDialog Create(TowerConfig config, TowerFightVO tfv)
        {
            var req = MonoView.Create<TowerWinDialog>();
            TowerWinDialog view = req.View;

            view.SetData(config, tfv);
            return view;
        }

        public void SetData(TowerConfig config, TowerFightVO tfv)
        {
            GO_Tower.SetActive(true);
            GO_Endless.SetActive(false);
            NpcVO npc = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);
            Txt_Name.text = string.Format("第{0}关：{1}", config.id, npc.name);

            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npc.icon);

            Txt_Damage.text = string.Format("本次秒伤：<color={0}>{1}</color>", "#4FDD09", tfv.damage);

            DisplayUtils.DestoryAllChildren(Tf_AwardList);
            // Uses the same award format as the floor view: ';'-separated type_id or type_id_num
            // entries, stopping at the first blank one.
            string[] awards = config.item.Split(';');
            foreach (string str in awards)
            {
                if (str.Trim().Length == 0) break;

                string[] items = str.Split('_');

                int type = int.Parse(items[0]);
                int id = int.Parse(items[1]);
                int num = items.Length == 3 ? int.Parse(items[2]) : 0;

                AwardItem item = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>();
                item.SetData(type, id, num);
            }
        }



        public static TowerWinDialog Create(EndlessConfig config)
        {
            // An open TowerWinDialog is closed first, so a new endless win replaces it rather than
            // opening over it.
            if (DialogSystem.Instance.CurDialog is TowerWinDialog)
            {
                DialogSystem.Instance.CurDialog.close();
            }
            
            var req = MonoView.Create<TowerWinDialog>();
            TowerWinDialog view = req.View;
            
            view.SetData(config);
            return view;
        }

        public void SetData(EndlessConfig config)
        {
            GO_Tower.SetActive(false);
            GO_Endless.SetActive(true);
            // The NPC is used only for its icon here; the name line is fixed text.
            NpcVO npc = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);
            Txt_Name.text = string.Format("恭喜主宰横扫无尽挑战");

            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npc.icon);


            // The totals walk every floor from config.id down to 1: for id 3, exp is floor 3 plus
            // floor 2 plus floor 1, and gold is summed the same way. An id of 0 or less leaves
            // both totals at 0.
            int floorId = config.id;
            int total_exp = 0;
            int total_gold = 0;

            while (floorId > 0)
            {
                EndlessConfig oneConfig = Singleton<StaticHttpData>.Instance.GetEndless(floorId);
                total_exp += oneConfig.exp;
                total_gold += oneConfig.gold;
                floorId--;
            }

            // The first line of each pair is this floor's reward; the second is the running total
            // computed above.
            Txt_Endless.text = string.Format("获得经验：<color={0}>{1}</color>\n累积获得经验：<color={0}>{2}</color>", "#4FDD09", config.exp, total_exp);
            Txt_Endless.text += string.Format("\n获得金钱：<color={0}>{1}</color>\n累积获得金钱：<color={0}>{2}</color>", "#4FDD09", config.gold, total_gold);
           
            
        }
    }
}
