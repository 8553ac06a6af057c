/*
 * Backpack screen built from the prefab named in RequirePrefab. Awake sets the localized tips text
 * and loads the Build and Smelting label sprites. updatePackageInfo asks PackageController to
 * rebuild the grid. OnHide removes the InitPackage subscription that PackageItem.ItemBtnClick
 * adds.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Common;
namespace Galletor.Hunter.View.Package
{
    [RequirePrefab("GUI/Package/PackageView")]
    public class PackageView : SceneBase
    {
        public Button buildBtn;
        public Button smeltingBtn;
        public Text text;
        public GameObject Grid;
        public ScrollRect SRect;
        public Button LeftBtn;
        public Button RightBtn;
        public Text PageText;

        /// <summary>
        /// 刷新包裹详情
        /// </summary>
        public void updatePackageInfo()
        {
            PackageController.Instance.InitPackage();
        }

        protected override void Awake()
        {
            base.Awake();
            
            CachedTransform.FindChild("Top/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Package", "tips");
            // The path comes from ResourceManager.GetPath, with the same flags PackageItem uses
            // for its label sprite.
            string path = Manager.ResourceManager.GetPath(false, true, "Package/zi-dazao");
  
            CachedTransform.Find("Bottom/Build/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path= Manager.ResourceManager.GetPath(false, true, "Package/zi-ronglian");
            CachedTransform.Find("Bottom/Smelting/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }



        protected override void OnHide()
        {
            // After the base hide logic, the InitPackage handler is detached, so package data
            // changes no longer rebuild the grid while the view is hidden.
            base.OnHide();
            //解除监听
            Singleton<PackageModel>.Instance.PackageDataChanged -= PackageController.Instance.InitPackage;
        }
    }
}
