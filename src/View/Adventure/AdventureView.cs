/*
 * Hosts the adventure scene, in which each tab owns one child panel. Show stores the module type,
 * finds its position in the controller's AdventureTypes array, and activates only the GO_Children
 * entry at that index. It then calls UpdateView, which refreshes the panels that need it. On each
 * enable, a tab whose name maps to a module with unlock data is greyed out while the user's level
 * is below the unlock level. Awake fills the tab captions from the language system.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure.SenceCopy;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/AdventureView")]
    public class AdventureView : SceneBase
    {
        public SelectBar SBar;

        public GameObject[] GO_Children;

        public WorldBossView    WorldBossView;

        public TowerView            TowerView;

        public EndlessView      EndlessView;

        public SenceCopyView    SenceCopyView;

        public QuestionsView    QuestionsView;

        public AbattoirView             AbattoirView;

        public VipSenceView VipSenceView;


        private ModuleEnum _type;

        public void Show(ModuleEnum type)
        {
            _type = type;
            // GO_Children must be in the same order as AdventureTypes. A type that is not found
            // gives index -1, which deactivates every child.
            int index = System.Array.IndexOf(((AdventureController)this.Controller).AdventureTypes, _type);
            for (int i = 0; i < GO_Children.Length; i++)
            {
                GO_Children[i].SetActive(index == i);
            }
            UpdateView();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Tabs are matched by GameObject name. Questions and VipSence have no case, so their
            // unlockVO stays null and they are skipped, as is any tab with no unlock data.
            for(int i=0;i< SBar.transform.childCount;i++)
            {
                GameObject obj = SBar.transform.GetChild(i).gameObject;

                UnlockSystemVO unlockVO = null;
                switch(obj.name)
                {
                    case "Tower":
                        unlockVO = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Tower);
                        break;
                    case "WorldBoss":
                        unlockVO = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss);
                        break;
                    case "Endless":
                        unlockVO = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Endless);
                        break;
                    case "SenceCopy":
                        unlockVO = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SenceCopy);
                        break;
                    case "Abattoir":
                        unlockVO = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Abattoir);
                        break;
                }
                if (unlockVO == null)
                    continue;
                // For example, with unlock_lv 20 a level-19 user sees the tab greyed, while a
                // level-20 user sees it normal.
                if (Singleton<UserModel>.Instance.Level < unlockVO.unlock_lv)
                {
                    SetGrey(true, obj);
                }
                else
                {
                    SetGrey(false, obj);
                }
            }
        }

        private void SetGrey(bool isgrey, GameObject BtnGO)
        {
            if (isgrey)
            {
                // Greying swaps the material on the tab's Image child, and setting it to null
                // makes Unity fall back to the default UI material.
                BtnGO.transform.FindChild("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                BtnGO.transform.FindChild("Image").GetComponent<Image>().material = null;
            }
        }

        public void UpdateView()
        {
            // Only WorldBoss and Questions are refreshed here. The other listed types, and any
            // type not listed, do nothing.
            switch (_type)
            {
                case ModuleEnum.WorldBoss:
                    WorldBossView.UpdateView();
                    break;
                case ModuleEnum.Questions:
                    QuestionsView.UpdateView();
                    break;
                case ModuleEnum.Tower:
                    break;
                case ModuleEnum.Endless:
                    break;
                case ModuleEnum.SenceCopy:
                    break;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // 选项卡
            SBar.transform.FindChild("Questions/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "Question");
            SBar.transform.FindChild("Tower/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "Tower");
            SBar.transform.FindChild("WorldBoss/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "WorldBoss");
            SBar.transform.FindChild("Endless/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "Endless");
            SBar.transform.FindChild("SenceCopy/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "SenceCopy");
            SBar.transform.FindChild("Abattoir/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "Abattoir");
            SBar.transform.FindChild("VipSence/Text").GetComponent<Text>().text =Singleton<LanguageSystem>.Instance.getText("Adventure", "VipSence");
        }
    }
}
