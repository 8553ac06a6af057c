/*
 * Main society scene, holding references to the society panels, buttons and inputs. Awake fills
 * the localized placeholder and tip texts for the create and search inputs, plus the welfare panel
 * labels. OnEnable subscribes SocietyController.SetWelfareContri to UserModel.userVOChanged, and
 * OnDisable removes it, so the welfare contribution is refreshed on user data changes only while
 * this scene is active.
 */
namespace Galletor.Hunter.View.Society
{
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;
    using Galletor.Hunter;
    using Galletor.Hunter.Controller;
    using Galletor.Hunter.Controller.Society;
    using Galletor.Hunter.Framework;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Model.User;

    [RequirePrefab("GUI/Society/SocietyView")]
    public class SocietyView : SceneBase
    {
        /// <summary>
        /// Scene references assigned in the prefab; the panels and buttons are driven from outside
        /// this class.
        /// </summary>
        public Button Btn_Dup;
        public Button Btn_Info;
        public Button Btn_Left;
        public Button Btn_Manage;
        public Button Btn_Manor;
        public Button Btn_Right;
        public Button Btn_Search;
        public Button Btn_SearchSociety;
        public Button Btn_SocietyList;
        public Button Btn_Welfare;
        public Button Btn_CreateSociety;
        public GameObject List_SocietyList;
        public SocietyManorView SocietyManorPanel;
        public GameObject SocietyListPanel;
        public Text SocietyListPage;
        public SocietyMemberView SocietyMemberPanel;
        public SocietyInfoView SocietyInfoPanel;
        public GameObject SearchGridList;
        public GameObject SearchSocietyPanel;
        public InputField SearchInput;
        public SocietySenceView SocietySencePanel;
        public Text Wel_ContributeText;
        public GameObject WelfareGrid;
        public GameObject WelfarePanel;
        public GameObject CreateInfoText;
        public GameObject CreateSocietyPanel;
        public Button Create_CreateSocietyBtn;
        public InputField Create_Input;

        protected override void Awake()
        {
            base.Awake();
            // The create and search inputs share the same placeholder and tip keys, so both show
            // identical hint texts.
            this.Create_Input.transform.FindChild("Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "Tips");
            this.Create_Input.transform.FindChild("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "name");
            base.transform.FindChild("CreateSociety/CreateInfoPanel/CreateInfo").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "createInfo");
            this.SearchInput.transform.FindChild("Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "Tips");
            this.SearchInput.transform.FindChild("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "name");
            base.transform.FindChild("WelfarePanel/TopInfo/TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "WelfareTips");
            base.transform.FindChild("WelfarePanel/TopInfo/Contribute").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Society", "currentContri");
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // A new Action over the same target and method still removes the earlier subscription,
            // because delegates compare equal by target and method.
            Singleton<UserModel>.Instance.userVOChanged -= new Action(SocietyController.Instance.SetWelfareContri);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribing on enable and unsubscribing on disable keeps exactly one handler across
            // repeated show and hide cycles.
            Singleton<UserModel>.Instance.userVOChanged += new Action(SocietyController.Instance.SetWelfareContri);
        }    
    }
}
