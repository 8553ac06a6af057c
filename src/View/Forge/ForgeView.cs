/*
 * The forge scene root. The RequirePrefab attribute names GUI/Forge/ForgeView as its prefab. Awake
 * puts label sprites on the five top tab buttons. Each OnEnable compares the player's level with
 * the unlock levels that StaticHttpData gives for Mosaic and Reforge, and greys out or restores
 * the Mosaic and Change buttons. A level gained while the view is hidden therefore takes effect
 * the next time it is shown. While the view is active, Update ticks ForgeController's shared timer
 * every frame.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Config;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using System;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.View.Forge
{
    [RequirePrefab("GUI/Forge/ForgeView")]
    public class ForgeView : SceneBase
    {
        public Button Streng_Btn;
        public Button Advance_Btn;
        public Button Mosaic_Btn;
        public Button Change_Btn;
        public Button Compose_Btn;
        public PowerNumView PowerNum;
        public GameObject ButtomPanel;

        protected override void Awake()
        {
            // Each tab's Name image gets a sprite loaded from a path that ResourceManager.GetPath
            // resolves.
            string path = ResourceManager.GetPath(false, true, "Forge/hecheng-blue");
            transform.Find("TopButton/Grid/Compound_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi-xiangqian");
            transform.Find("TopButton/Grid/Mosaic_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi_xilian");
            transform.Find("TopButton/Grid/Change_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi-qianghua");
            transform.Find("TopButton/Grid/Streng_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi-jinjie");
            transform.Find("TopButton/Grid/Advance_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Delay(float time, Action AfterCall)
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Read once per enable. For example, level 14 against an unlock level of 15 greys the
            // button, and level 15 restores it.
            var leve = UserModel.Instance.Level;
            //镶嵌
            if (leve < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
            {
                // Only the material changes to grey. The button's interactable state is not
                // touched here.
                var ims = Mosaic_Btn.GetComponentsInChildren<Image>();
                var grey = Resources.Load<Material>("Materials/Grey Material");
                foreach (var img in ims)
                {
                    img.material = grey;
                }
                Mosaic_Btn.GetComponent<Image>().material = grey;
            }
            else
            {
                // A null material returns each Image to the default UI material. This undoes
                // earlier greying when the view is enabled again after the player reaches the
                // unlock level.
                var ims = Mosaic_Btn.GetComponentsInChildren<Image>();
                foreach (var img in ims)
                {
                    img.material = null;
                }
                Mosaic_Btn.GetComponent<Image>().material = null;
            }

            //洗练
            if (leve < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Reforge).unlock_lv)
            {
                // Same rule as Mosaic, using the Reforge unlock level and the Change button.
                var ims = Change_Btn.GetComponentsInChildren<Image>();
                var grey = Resources.Load<Material>("Materials/Grey Material");
                foreach (var img in ims)
                {
                    img.material = grey;
                }
                Change_Btn.GetComponent<Image>().material = grey;
            }
            else
            {
                var ims = Change_Btn.GetComponentsInChildren<Image>();
                foreach (var img in ims)
                {
                    img.material = null;
                }
                Change_Btn.GetComponent<Image>().material = null;
            }
        }

        void Update()
        {
            // ForgeController owns the timer. It advances only while this view is active and a
            // timer exists.
            if (ForgeController.Instance._Timer == null)
            {
                return;
            }
            // Passes the absolute Time.time rather than a frame delta.
            float time = Time.time;
            ForgeController.Instance._Timer.exec(time);
        }

    }
}
