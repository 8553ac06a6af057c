/*
 * Drives a step-by-step tutorial overlay. Each StepN method rewrites one shared tip bubble: it
 * sets text from the "new hand" language table, fits the bubble's height to that text and gives it
 * a fixed or computed position. It also toggles the guide portrait and the four BG buttons, and
 * often starts a matching stepN_1 coroutine. Those coroutines poll every 0.2 or 0.3 seconds until
 * a target object in another view or dialog exists, and for dialogs until
 * DialogBase.hasShowComplete is true. They then hand the target to NewHandsController.SetMask and
 * SetPointByGO. Step7 and LastStep both post User.updateNewHand to the server, and LastStep then
 * destroys the overlay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.NewHand;
using System.Collections.Generic;
using Galletor.Framework.Log;

namespace Galletor.Hunter.View.NewHand
{
    [RequirePrefab("GUI/HUD/NewHandDialog")]
    public class NewHands : MonoView
    {
        /// <summary>
        /// Public fields are serialized by Unity, so these references must be assigned on the
        /// prefab; TipsImage is the bubble that holds TipsText, and PersonImage is the guide
        /// portrait.
        /// </summary>
        public Button BackgroundBtn;
        public Text TipsText;
        public Image TipsImage;
        public RawImage PersonImage;
        public Button CombatBtn;
        public Button StartBattleBtn;
        public Button AccelerateBtn;
        public Button PackageBtn;
        public Button SkipBtn;
        /// <summary>
        /// Of these two, only ScreenHeight is read, by Step18 and Step21, to place the tip relative
        /// to half the screen height.
        /// </summary>
        int ScreenWidth;
        int ScreenHeight;
        int step;
        /// <summary>
        /// Set by the first press of StartBattleBtn in Step3, so that later presses return at once
        /// and the fade and ClickBG run only once.
        /// </summary>
        bool isclick;
        /// <summary>
        /// Bag slot index of item 11301, found in Step9 and read later by step9_1 to pick the
        /// matching child of the package grid; a negative value is logged as an error in Step9.
        /// </summary>
        int gridnum;

        /// <summary>
        /// Replaces the label images of four buttons with sprites loaded from Resources, at paths
        /// built by ResourceManager.GetPath. Each transform.Find path must match a child of the
        /// prefab; otherwise GetComponent is called on null and throws.
        /// </summary>
        protected override void Awake()
        {
            var path = ResourceManager.GetPath(false, true, "CombatUI/kuaisuzhandou");
                transform.Find("AccelerateBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "HUD/zi-baoguo");
            transform.Find("PakageBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "HUD/zi-zhandou");
            transform.Find("CombatBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "HUD/zi-kaishizhuzhaishijie");
            transform.Find("StartBattleBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// First screen: shows the portrait, turns BG1 fully black and places the tip 100 units
        /// above the centre.
        /// </summary>
        void Step1()
        {
            PersonImage.gameObject.SetActive(true);
            NewHandsController.Instance.OneMask();
            transform.FindChild("BG1").GetComponent<Image>().color = Color.black;
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step1");
            // The text is set first so that preferredHeight measures the new string. The bubble
            // keeps its width and gets that height plus 40; for example, text measuring 90 gives a
            // bubble 130 tall. Every later step repeats this sizing.
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 100);
            TipsImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// Starts the combat UI, shows the start-battle button with a pointer on it, and makes the
        /// BG buttons non-interactable, so this button is the only control here that calls ClickBG.
        /// </summary>
        void Step3()
        {
            // ShowCombat runs as a coroutine on M6Main rather than on this view. It therefore
            // keeps running even if this overlay is disabled or destroyed while it is still
            // working.
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            PersonImage.gameObject.SetActive(true);
            NewHandsController.Instance.OneMask();
            transform.FindChild("BG1").GetComponent<Image>().color = Color.black;
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step3");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -90);
            TipsImage.gameObject.SetActive(true);

            StartBattleBtn.gameObject.SetActive(true);
            NewHandsController.Instance.SetPointByGO(StartBattleBtn.gameObject, true, transform);
            // A new listener is added each time Step3 runs; isclick ensures only the first press
            // does anything.
            StartBattleBtn.onClick.AddListener(() =>
            {
                Debug.Log(isclick);
                if (isclick)
                    return;
                isclick = true;
                // DOTween fades BG1 to alpha 0.04 over 0.5 seconds. Only when that tween completes
                // is the PlayLogFromServer component enabled and ClickBG called. FindObjectOfType
                // must find an active instance in the scene for the enable to succeed.
                transform.FindChild("BG1").GetComponent<Image>().DOFade(0.04f, 0.5f).OnComplete(() =>
                {
                    FindObjectOfType<PlayLogFromServer>().enabled = true;
                    NewHandsController.Instance.ClickBG(string.Empty);
                });
            });
        }

        /// <summary>
        /// Re-shows combat, hides the start button and the portrait, makes the BG buttons
        /// interactable again, calls OneMask and centres the tip.
        /// </summary>
        void Step4()
        {
            Debug.Log("aaaa");
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            StartBattleBtn.gameObject.SetActive(false);
            SetBGBtnInteractable(true);
            NewHandsController.Instance.OneMask();
            PersonImage.gameObject.SetActive(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step4");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = Vector3.zero;
            TipsImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// Places the tip 140 units below centre; step5_1 then targets the combat view's accelerate
        /// button.
        /// </summary>
        void Step5()
        {
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            SetBGBtnInteractable(false);
            PersonImage.gameObject.SetActive(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step5");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -140);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step5_1());
        }

        /// <summary>
        /// Waits because the combat view may still be built by the ShowCombat coroutine, and
        /// GameObject.Find returns only active objects. The loop has no time limit: it ends when
        /// the button appears, or when this view is destroyed and its coroutines stop with it.
        /// </summary>
        IEnumerator step5_1()
        {
            GameObject btn = GameObject.Find("Canvas/SceneLayer/CombatUIView/Bottom/AccelerateBtn");
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/SceneLayer/CombatUIView/Bottom/AccelerateBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn.gameObject, false, transform);
        }

        /// <summary>
        /// Places the tip 245 units below centre and waits for AffirmDialog; this method does not
        /// open that dialog.
        /// </summary>
        void Step6()
        {
            SetBGBtnInteractable(false);
            PersonImage.gameObject.SetActive(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step6");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -245);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step6_1());
        }

        /// <summary>
        /// Needs two objects: the dialog background, which gets the mask, and the OK button, which
        /// gets the pointer. A dialog that exists but has not finished showing is skipped until
        /// hasShowComplete is true, so targeting happens on its final layout.
        /// </summary>
        IEnumerator step6_1()
        {
            GameObject dlg = null;
            GameObject dlgBtn = null;
            while (dlgBtn == null || dlg == null)
            {
                yield return new WaitForSeconds(0.2f);
                GameObject maindlg = GameObject.Find("Canvas/DialogLayer/AffirmDialog");
                if (maindlg == null || !maindlg.GetComponent<DialogBase>().hasShowComplete) continue;
                dlg = GameObject.Find("Canvas/DialogLayer/AffirmDialog/ItemTips/backGround");
                dlgBtn = GameObject.Find("Canvas/DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(dlgBtn, false, transform);
        }

        /// <summary>
        /// Places the tip and reports tutorial progress to the server through HTTP.JsonAct.
        /// </summary>
        void Step7()
        {
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step7");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -245);
            TipsImage.gameObject.SetActive(true);

            // When the response carries an award, GetItemDialog is shown with a close callback
            // that calls ClickBG, and step7_1 targets it. Without an award, this method starts
            // nothing further.
            HTTP.JsonAct("?act=User.updateNewHand", null, ret =>
            {
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("fight", "quick fight"), LanguageSystem.Instance.getText("common", "get item"), () => NewHandsController.Instance.ClickBG(string.Empty), false);
                    StartCoroutine(step7_1());
                }
            });
        }

        /// <summary>
        /// Waits for GetItemDialog to finish showing, then passes its background as both the mask
        /// target and the pointer target.
        /// </summary>
        IEnumerator step7_1()
        {
            GameObject dlg = null;
            while (dlg == null)
            {
                yield return new WaitForSeconds(0.2f);
                GameObject maindlg = GameObject.Find("Canvas/DialogLayer/GetItemDialog");
                if (maindlg == null || !maindlg.GetComponent<DialogBase>().hasShowComplete) continue;
                dlg = GameObject.Find("Canvas/DialogLayer/GetItemDialog/ItemTips/backGround");
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(dlg, false, transform);
        }

        /// <summary>
        /// Places the tip 285 units below centre, then targets the package button in the HUD.
        /// </summary>
        void Step8()
        {
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step8");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -285);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step8_1());
        }

        /// <summary>
        /// The HUD child is named PakageBtn, the same spelling used in Awake; the path must match
        /// the HUD hierarchy exactly, or the loop keeps polling.
        /// </summary>
        IEnumerator step8_1()
        {
            GameObject dlg = null;
            while (dlg == null)
            {
                yield return new WaitForSeconds(0.2f);
                dlg = GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/PakageBtn");
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(dlg, true, transform);
        }

        /// <summary>
        /// Finds which bag slot holds item 11301, so that both the tip position and the highlighted
        /// grid child follow that slot.
        /// </summary>
        void Step9()
        {
            SetBGBtnInteractable(false);
            int grididx = PackageController.Instance.GetIteminBag(11301);
            gridnum = grididx;
            if (grididx < 0)
            {
                MLogger.LogError("NotHasItem 11301");
            }
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step9");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            // Moves the tip down 122 units for each full group of five slots before the item,
            // using integer division. Slot 7 gives 7/5 = 1, so y = 23; slots 0 to 4 give y = 145.
            // A result of -1 also divides to 0 and gives 145.
            TipsImage.transform.localPosition = new Vector3(0, 145 - 122 * (grididx / 5));
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step9_1());
        }

        /// <summary>
        /// Waits three times in order. First, the package grid must exist. Next, it must hold at
        /// least gridnum + 1 children; for gridnum 7, that means 8 children. Last, that slot must
        /// have a non-zero sizeDelta. Only then are the mask and pointer placed, so they use the
        /// slot's real rectangle.
        /// </summary>
        IEnumerator step9_1()
        {
            GameObject grid = null;
            while (grid == null)
            {
                yield return new WaitForSeconds(0.2f);
                grid = GameObject.Find("Canvas/SceneLayer/PackageView/Center/ScrollRect/Grid");
            }
            while (gridnum + 1 > grid.transform.childCount)
            {
                yield return new WaitForSeconds(0.2f);
            }
            GameObject btn = grid.transform.GetChild(gridnum).gameObject;
            RectTransform rtf = btn.GetComponent<RectTransform>();
            while (rtf.sizeDelta.Equals(Vector2.zero))
            {
                yield return new WaitForSeconds(0.2f);
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }

        /// <summary>
        /// Places the tip 320 units below centre, then targets the equip button in PropsView's
        /// weapon tips.
        /// </summary>
        void Step10()
        {
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step10");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -320);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step10_1());
        }

        /// <summary>
        /// Loops only until the equip button is found; the background is looked up in the same
        /// pass, once PropsView has finished showing.
        /// </summary>
        IEnumerator step10_1()
        {
            GameObject dlg = null;
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                GameObject maindlg = GameObject.Find("Canvas/DialogLayer/PropsView");
                if (maindlg == null || !maindlg.GetComponent<DialogBase>().hasShowComplete) continue;
                dlg = GameObject.Find("Canvas/DialogLayer/PropsView/WeaponTips/backGround");
                btn = GameObject.Find("Canvas/DialogLayer/PropsView/WeaponTips/btns/Package/equip_Btn");
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }

        /// <summary>
        /// Opens the attribute view itself through AttributeController.Show, then targets the
        /// clothe slot on its left side.
        /// </summary>
        void Step11()
        {
            AttributeController.Instance.Show();
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step11");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -66);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step11_1());
        }

        IEnumerator step11_1()
        {
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/SceneLayer/AttributeView/Center/Attribute/Left/clothe");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, false, transform);
        }

        /// <summary>
        /// Places the tip 297 units below centre and waits for EquipmentDialog.
        /// </summary>
        void Step12()
        {
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step12");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -297);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step12_1());
        }

        IEnumerator step12_1()
        {
            GameObject dlg = null;
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                GameObject maindlg = GameObject.Find("Canvas/DialogLayer/EquipmentDialog");
                if (maindlg == null || !maindlg.GetComponent<DialogBase>().hasShowComplete) continue;
                dlg = GameObject.Find("Canvas/DialogLayer/EquipmentDialog/BackGround");
                // The attribute choice list is filled after the dialog appears, so a missing or
                // empty grid also keeps the loop polling. The target is the ChooseBtn of the first
                // entry.
                GameObject grid = GameObject.Find("Canvas/DialogLayer/EquipmentDialog/Attr_Choose/ChooseAttr/ScrollRect/Grid");
                if (grid == null || grid.transform.childCount == 0) continue;
                btn = grid.transform.GetChild(0).FindChild("ChooseBtn").gameObject;
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }

        /// <summary>
        /// A pause screen: shows the portrait, makes the four BG buttons interactable again and
        /// calls OneMask, with no object to wait for.
        /// </summary>
        void Step13()
        {
            PersonImage.gameObject.SetActive(true);
            SetBGBtnInteractable(true);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step13");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -297);
            TipsImage.gameObject.SetActive(true);
            NewHandsController.Instance.OneMask();
        }

        /// <summary>
        /// Re-shows the combat UI, then targets FightBossBtn in the combat view.
        /// </summary>
        void Step14()
        {

            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step14");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 130);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step14_1());
        }

        IEnumerator step14_1()
        {
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/SceneLayer/CombatUIView/FightBossBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }

        /// <summary>
        /// Centres the tip, then targets the first entry of BossListDialog.
        /// </summary>
        void Step15()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step15");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 0);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step15_1());
        }

        /// <summary>
        /// Polls every 0.3 seconds instead of 0.2. It waits for BossListDialog to finish showing
        /// and for its list to have at least one child; the first child is the pointer target.
        /// </summary>
        IEnumerator step15_1()
        {
            GameObject dlg = null;
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.3f);
                GameObject maindlg = GameObject.Find("Canvas/DialogLayer/BossListDialog");
                if (maindlg == null || !maindlg.GetComponent<DialogBase>().hasShowComplete) continue;
                dlg = GameObject.Find("Canvas/DialogLayer/BossListDialog/Background");
                GameObject grid = GameObject.Find("Canvas/DialogLayer/BossListDialog/ListMask/ListRect/Grid");
                if (grid.transform.childCount == 0) continue;
                btn = grid.transform.GetChild(0).gameObject;
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(btn.gameObject, true, transform);
        }

        /// <summary>
        /// Hides the tip, the portrait and the BG input, and calls OneMask; no target is searched
        /// for.
        /// </summary>
        void Step16()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsImage.gameObject.SetActive(false);
            NewHandsController.Instance.OneMask();
        }

        /// <summary>
        /// Places the tip 285 units below centre, then targets MartialBtn in the HUD.
        /// </summary>
        void Step17()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step17");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -285);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step17_1());
        }

        IEnumerator step17_1()
        {
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/MartialBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }

        /// <summary>
        /// Opens the martial view through MartialController.Show, then targets its upgrade button.
        /// </summary>
        void Step18()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            MartialController.Instance.Show();
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step19");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            // Puts the tip half the screen height below centre, plus 75. With ScreenHeight 1136,
            // this gives -568 + 75 = -493.
            TipsImage.transform.localPosition = new Vector3(0, -0.5f * ScreenHeight + 75);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step18_1());
        }

        IEnumerator step18_1()
        {
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/SceneLayer/MartialView/bottom/MartialDetail/martialState/martialUpBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }

        /// <summary>
        /// A pause screen like Step13: portrait on, BG buttons interactable, OneMask called, and no
        /// coroutine.
        /// </summary>
        void Step19()
        {
            PersonImage.gameObject.SetActive(true);
            SetBGBtnInteractable(true);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step20");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -297);
            TipsImage.gameObject.SetActive(true);
            NewHandsController.Instance.OneMask();
        }

        /// <summary>
        /// Re-shows the combat UI, then targets ActivityBtn in the HUD top grid.
        /// </summary>
        void Step20()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step21");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 200);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step20_1());
        }

        IEnumerator step20_1()
        {
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/ActivityBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, false, transform);
        }

        /// <summary>
        /// Opens the activity view through ActivityController.Show. The tip goes half the screen
        /// height below centre, plus 130.5; with ScreenHeight 1136, that gives -437.5.
        /// </summary>
        void Step21()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            ActivityController.Instance.Show();
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step22");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -0.5f * ScreenHeight + 130.5f);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step21_1());
        }

        /// <summary>
        /// Takes the first child of ButtomPanel and looks for its RightPanel/GetItemBtn.
        /// Transform.FindChild returns null when the path is absent, and the loop continues in that
        /// case until the entry has been built.
        /// </summary>
        IEnumerator step21_1()
        {
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                GameObject panel = GameObject.Find("Canvas/SceneLayer/ActivityView/ActivityPanel/ButtomPanel");
                if (panel == null || panel.transform.childCount == 0) continue;
                Transform getBtn = panel.transform.GetChild(0).FindChild("RightPanel/GetItemBtn");
                if (getBtn == null) continue;
                btn = getBtn.gameObject;
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, false, transform);
        }

        /// <summary>
        /// Hides the tip and waits for GetItemDialog; this method does not open the dialog.
        /// </summary>
        void Step22()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsImage.gameObject.SetActive(false);
            StartCoroutine(step22_1());
        }

        /// <summary>
        /// Same wait as step7_1: the GetItemDialog background is used as both the mask target and
        /// the pointer target once showing completes.
        /// </summary>
        IEnumerator step22_1()
        {
            GameObject dlg = null;
            while (dlg == null)
            {
                yield return new WaitForSeconds(0.2f);
                GameObject maindlg = GameObject.Find("Canvas/DialogLayer/GetItemDialog");
                if (maindlg == null || !maindlg.GetComponent<DialogBase>().hasShowComplete) continue;
                dlg = GameObject.Find("Canvas/DialogLayer/GetItemDialog/ItemTips/backGround");
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(dlg, false, transform);
        }

        /// <summary>
        /// Places the tip 285 units below centre, then targets StoreBtn in the HUD.
        /// </summary>
        void Step23()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step23");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -285);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step23_1());
        }

        IEnumerator step23_1()
        {
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/StoreBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }

        /// <summary>
        /// Places the tip 285 units below centre, then targets the open-one button in the shop's
        /// treasure panel.
        /// </summary>
        void Step24()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step24");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -285);
            TipsImage.gameObject.SetActive(true);
            StartCoroutine(step24_1());
        }

        /// <summary>
        /// Finds the scene layer by tag, then searches a transform path under it; unlike
        /// GameObject.Find, this search also reaches inactive children. "(Clone)" is the suffix
        /// Unity gives to instantiated copies, so the panel must be a runtime instance with that
        /// exact name.
        /// </summary>
        IEnumerator step24_1()
        {
            GameObject btn = null;
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                GameObject Scenelayer = GameObject.FindGameObjectWithTag("SceneLayer");
                if (Scenelayer == null) continue;
                Transform openBtn = Scenelayer.transform.FindChild("ShopView/ShopPanel/ButtonPanel/TresurePanel(Clone)/RightDiamond/ButtonInfo/OpenOneBtn");
                if (openBtn == null) continue;
                btn = openBtn.gameObject;
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }

        /// <summary>
        /// Final tip: calls OneMask, then deactivates BG1 and Mask so the overlay no longer darkens
        /// or covers the screen. No object is targeted.
        /// </summary>
        void Step25()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            NewHandsController.Instance.OneMask();
            transform.FindChild("BG1").gameObject.SetActive(false);
            transform.FindChild("Mask").gameObject.SetActive(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step25");
            float x = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 160);
            TipsImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sends the progress update again and ignores the reply. It destroys the overlay at once,
        /// without waiting for the response.
        /// </summary>
        void LastStep()
        {
            HTTP.JsonAct("?act=User.updateNewHand", null, ret => { });
            DestoryGO();
        }

        /// <summary>
        /// Unity carries out Destroy after the current frame's update; it also stops every
        /// coroutine started on this view, including any polling loop still running.
        /// </summary>
        public void DestoryGO()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Sets interactable on the Buttons of children BG1 to BG4; i runs from 1 to 4. Each of
        /// these four children must exist and have a Button, or the loop throws part-way.
        /// </summary>
        public void SetBGBtnInteractable(bool isInter)
        {
            for (int i = 1; i < 5; i++)
            {
                transform.FindChild("BG" + i).GetComponent<Button>().interactable = isInter;
            }
        }
    }
}
