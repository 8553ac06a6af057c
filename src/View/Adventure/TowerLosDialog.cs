/*
 * Shows a defeat dialog for either a tower floor or an endless ranking stage. Each Create overload
 * builds the dialog through MonoView.Create and fills it with the matching SetData overload. Awake
 * sets the localized title and button label sprites. OnStart wires five buttons that each open an
 * upgrade or shop screen and close this dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/TowerLosDialog")]
    public class TowerLosDialog : DialogBase
    {
        public Text Txt_Title;
        public Text Txt_Name;
        public Text Txt_Commend;
        public Text Txt_Damage;
        public Image Img_Monster;
        public Button Btn_Mount;
        public Button Btn_Eternal;
        public Button Btn_Artifact;
        public Button Btn_Attribute;
        public Button Btn_Shop;

        protected override void OnStart()
        {
            base.OnStart();
            // Each button opens the matching ArtifactType page and then closes the dialog so it
            // doesn't stay on top.
            Btn_Mount.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.mount);
                close();
            });
            Btn_Eternal.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.eternal);
                close();
            });
            Btn_Artifact.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.likewise);
                close();
            });
            Btn_Attribute.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.Attribute);
                close();
            });
            Btn_Shop.onClick.AddListener(() =>
            {
                // Opens the shop on its normal sub-tab.
                Hunter.Controller.Shop.ShopController.Instance.InitShop(Hunter.Controller.Shop.ShopController.ShopType.Shop, Hunter.Controller.Shop.ShopController.SubNormalShopType.Normal);
                close();
            });
        }

        public static TowerLosDialog Create(TowerConfig config, TowerFightVO tfv)
        {
            // Data is filled before returning, so the caller only has to display the dialog.
            var ret = MonoView.Create<TowerLosDialog>();
            TowerLosDialog dialog = ret.View;
            dialog.SetData(config, tfv);
            return dialog;
        }

        public void SetData(TowerConfig config, TowerFightVO tfv)
        {
            // The NPC is read without a null check, so config.npc_id must exist in the static
            // data.
            NpcVO vo = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);
            Txt_Name.text = string.Format("第{0}关：{1}", config.id, vo.name);
            // The head icon is loaded from Resources by joining the fixed folder with the NPC's
            // icon name.
            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + vo.icon);
            Txt_Commend.text = string.Format("推荐通关秒伤：<color={0}>{1}</color>", "#4FDD09", config.damage_desc);
            // Both lines use rich-text color tags; the recommended value is printed as given and
            // the damage comes from this fight.
            Txt_Damage.text = string.Format("本次秒伤：<color={0}>{1}</color>", "#4FDD09", tfv.damage);
        }

        public static TowerLosDialog Create(EndlessConfig config)
        {
            var ret = MonoView.Create<TowerLosDialog>();
            TowerLosDialog dialog = ret.View;
            dialog.SetData(config);
            return dialog;
        }

        public void SetData(EndlessConfig config)
        {
            NpcVO vo = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);
            // config.id is shown as the ranking place of the NPC.
            Txt_Name.text = string.Format("惜败与名人堂第{0}名{1}", config.id, vo.name);
            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + vo.icon);
            Txt_Commend.text = string.Format("推荐通关战力：<color={0}>{1}</color>", "#4FDD09", config.power);
            // Adds the exp of every stage below this one: id 4 sums the exp of stages 3, 2 and 1,
            // and id 1 skips the loop and leaves 0.
            int sum = 0;
            int id = config.id;
            while (--id > 0)
            {
                sum += Singleton<StaticHttpData>.Instance.GetEndless(id).exp;
            }
            //累计获得经验
            Txt_Damage.text = string.Format("累计获得：<color={0}>{1}</color>", "#4FDD09", sum + " EXP");
        }

        protected override void Awake()
        {
            // Title and strengthen labels come from the language system under the Adventure
            // section.
            CachedTransform.Find("Txt_Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "Tower los");
            CachedTransform.Find("Txt_Strengthen").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "streng then");
            // Button label images are resolved the same way as the text sprites in SenceCopyView.
            string path = ResourceManager.GetPath(false, true, "Attribute/zi-zuoqi");
            CachedTransform.Find("MountBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Attribute/zi-shuxing");
            CachedTransform.Find("AttributeBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Attribute/zi-wuhun");
            CachedTransform.Find("EternalBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Attribute/zi-shenbing");
            CachedTransform.Find("ArtifactBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi-duihuan");
            CachedTransform.Find("ShopBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}
