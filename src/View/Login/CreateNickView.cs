/*
 * Nickname creation screen. Awake finds the scene's UI3DCamera and sets the button sprites. Every
 * few frames, Update puts a made-up "entered the game" line in AddText, using a random name from
 * CreateNickController. When the screen hides, the role shown through the UI3DCamera is hidden and
 * its artifact destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
namespace Galletor.Hunter.View.Login
{
    [RequirePrefab("GUI/Login/CreateNickView")]
    public class CreateNickView : SceneBase
    {
        public Button sex_male;
        public Button sex_female;
        public Button sex_barbarian;
        public InputField input_name;
        public Button RandomBtn;
        public Button btn_create;
        public UI3DCamera _ui3dCamera;

        public Text AddText;
        public Text SkillInfoText;
        
        Queue<string> addTexts = new Queue<string>();
        /// <summary>
        /// Frame countdown to the next fake entry line; the first line appears after 20 frames.
        /// </summary>
        int time = 20;
        protected override void OnHide()
        {
            base.OnHide();
            HideRole();
        }

        /// <summary>
        /// The UnityEngine.Object check skips the calls when no camera was found or the camera has
        /// been destroyed.
        /// </summary>
        public void HideRole()
        {
            if (_ui3dCamera)
            {
                _ui3dCamera.HideRole(this);
                _ui3dCamera.DestoryArtifact(this);
            }
        }

        /// <summary>
        /// Counts frames, not seconds, so the pace depends on frame rate.
        /// </summary>
        void Update()
        {
            time--;
            if (time <= 0)
            {
                // Random.Range with ints excludes the upper bound, so the next delay is 10 to 49
                // frames and sex is 0 or 1. A sex of 0 gets the green ♂ mark, and 1 gets the
                // purple ♀ mark.
                time = UnityEngine.Random.Range(10, 50);
                int sex = UnityEngine.Random.Range(0, 2);
                string name = CreateNickController.Instance.GetRandomName(sex);
                string str = string.Format("<color={0}>{1}</color>{2}进入游戏", sex == 0 ? "#57F10B" : "#E30BFD", sex == 0 ? "♂" : "♀", name);
                AddText.text = str;
            }
        }

        override protected void Awake()
        {
            base.Awake();
            // Searched once; if no UI3DCamera exists in the scene yet, the field stays null.
            _ui3dCamera =UnityEngine.Object.FindObjectOfType<UI3DCamera>();
            var path = ResourceManager.GetPath(false, true, "Login/zi-chuangjian");
            CachedTransform.Find("Bottom/Create/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Login/sex_female");
            CachedTransform.Find("Bottom/Sex/female/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Login/sex_male");
            CachedTransform.Find("Bottom/Sex/male/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Login/sex_barbarian");
            CachedTransform.Find("Bottom/Sex/barbarian/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}
