/*
 * Runs the new-player tutorial overlay. Init takes a saved step index and looks up the id that
 * StaticHttpData.GetPlayerGuide returns for it. It may move the index to another step, then shows
 * the view and invokes the view method named "Step" plus that id. ClickBG moves to the next step
 * and locks further clicks until that step's view method has been invoked. It reports progress to
 * the server only for steps beyond the progress already recorded in UserModel.NewHand. The other
 * methods place a pointer prefab, a tip bubble and blocking panels with a hole around a target,
 * and all of them work through the single static Instance.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Equipment;
using Galletor.Hunter.View.NewHand;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Controller.NewHand
{
    public class NewHandsController : MonoViewController<NewHands>
    {
        /// <summary>
        /// Index into the guide sequence; GetPlayerGuide(step) turns it into the id used in
        /// "Step"+id, and it is compared with GetLastStep and UserModel.NewHand.
        /// </summary>
        private int step;//当前引导step
        /// <summary>
        /// Screen size in UI units, read only by SetMask(Vector4) to size the panels around a
        /// cutout centred on the screen.
        /// </summary>
        private int ScreenWidth;//屏宽
        private int ScreenHeight;//屏高
        /// <summary>
        /// At most one pointer exists: SetPoint and SetPointByGO destroy the previous one first.
        /// </summary>
        private GameObject pointGO;
        private GameObject TipsGO;
        /// <summary>
        /// Set while a step change is in progress so repeated taps cannot advance more than one
        /// step; cleared once the next step's view method has been invoked.
        /// </summary>
        private bool isClick;
        /// <summary>
        /// Lets ClickBG("package") advance only once per Init call.
        /// </summary>
        private bool package;
        /// <summary>
        /// Cached children of the view's "Mask" object, used by SetMask(GameObject); OneMask and
        /// SetMask(Vector4) instead toggle the BG1..BG4 found directly under the view.
        /// </summary>
        private Transform _mask;
        private Transform _bg1;
        private RectTransform _bgr1;
        private Transform _bg2;
        private RectTransform _bgr2;
        private Transform _bg3;
        private RectTransform _bgr3;
        private Transform _bg4;
        private RectTransform _bgr4;

        public NewHandsController()
        {
        }

        /// <summary>
        /// Created eagerly and returned by Instance; nothing else in this class creates an
        /// instance.
        /// </summary>
        private static readonly NewHandsController mInstance = new NewHandsController();

        /// <summary>
        /// Each check reads GetPlayerGuide with the step already changed by earlier checks, so
        /// redirects can chain: a step whose id is 16 is reported and incremented, and if the next
        /// id is 18 it is reported and incremented again.
        /// </summary>
        public void Init(int Step)
        {
            isClick = false;//可以点击
            step = Step;
            package = false;
            // A step whose guide id is 6 restarts the tutorial from step 4.
            if (Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 6)
            {
                step = 4;
            }
            if (Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 7)
            {
                // The server is told of progress and the response is ignored; the step then jumps
                // to 7.
                HTTP.JsonAct("?act=User.updateNewHand", null, delegate(GameResponse ret)
                {
                }, true);
                step = 7;
            }
            if (Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 9 || Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 10)
            {
                step = 7;
            }
            if (Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 12)
            {
                step = 10;
            }
            if (Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 15)
            {
                step = 13;
            }
            if (Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 16)
            {
                HTTP.JsonAct("?act=User.updateNewHand", null, delegate(GameResponse ret)
                {
                }, true);
                // Id 16 (and likewise 18 and 22 below) is reported to the server and skipped by
                // moving one step forward.
                step++;
            }
            if (Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 18)
            {
                HTTP.JsonAct("?act=User.updateNewHand", null, delegate(GameResponse ret)
                {
                }, true);
                step++;
            }
            if (Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 22)
            {
                HTTP.JsonAct("?act=User.updateNewHand", null, delegate(GameResponse ret)
                {
                }, true);
                step++;
            }
            if (Singleton<StaticHttpData>.Instance.GetPlayerGuide(step) == 24)
            {
                step = 22;
            }
            // 显示引导层
            if (Step < 24 && Step > 0)
            {
                this.View.Show();
                // MonoBehaviour.Invoke with zero delay schedules the view method rather than
                // calling it inside Init.
                this.View.Invoke("Step" + Singleton<StaticHttpData>.Instance.GetPlayerGuide(step), 0);
            }
            if (Step == 24)
            {
                // Step 24 does not show the view and moves straight to the next step through
                // ClickBG.
                ClickBG();
            }
        }

        public void Step5()
        {
            // The second line is a localized template filled with the player's VIP level and 1.
            string content = Singleton<LanguageSystem>.Instance.getText("fight","quick fight tips1")+"\n"+Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "quick fight tips2", new object[]
			    {
				    Singleton<UserModel>.Instance.Viplv,
				    1
			    });
        // ClickBG below already advances once; confirming adds another increment and jumps
        // straight to the view's Step7, bypassing the guide id lookup.
        DialogSystem.Instance.ShowAffirmDialog(content,Singleton<LanguageSystem>.Instance.getText("fight","quick fight"),delegate
			    {
				    step ++;
                    DestoryPoint();
                    View.Invoke("Step7",0);
        },null,true);
			ClickBG();
        }

        public void Step10(PackageInfoVO ItemInfo)
        {
            // Only item 11301 is handled; any other item logs an error and returns without
            // advancing, so the tutorial stays on this step.
            if (ItemInfo.itemId != 11301)
            {
                MLogger.LogError("NotHasItem 11301");
                return;
            }
            var p = PropsController.PropsButton.Package;
            bool[] hiddens = null;
            hiddens = new[] { true, false };
            // The Package button set with hiddens {true, false} is passed to the item dialog;
            // choosing to equip puts the item in the weapon slot.
            DialogSystem.Instance.ShowItemTipsDialog(ItemInfo, delegate(GameObject a)
            {
                EquipmentPart tag = EquipmentPart.weapon;
                // The ClickBG in this callback advances again only if isClick has been cleared by
                // then, that is after the advance made at the end of Step10 has finished.
                Singleton<EquipmentModel>.Instance.EquipFixup(tag, ItemInfo.itemId, ItemInfo.userItemId, delegate {
                    AttributeController.Instance.Show();
                    ItemInfo = null;
                    ClickBG();
                });
            }, p, hiddens);
            ClickBG();
        }

        public void Step12(EquipmentPart part)
        {
            // The dialog lists equipment for the given part; picking one equips it, refreshes the
            // attribute panel with the user's attributes and advances.
            DialogSystem.Instance.Show(EquipmentDialog.CreateEquip(part, delegate(EquipmentVO vo)
            {
                Singleton<EquipmentModel>.Instance.EquipFixup(part, vo.ItemId, vo.UserItemId, delegate {
                    AttributeController.Instance.View.SetData(Singleton<UserModel>.Instance.AttrUserInfoVO);
                    AttributeController.Instance.View.showAttribte(true);
                    ClickBG();
                });
            }));
            // The dialog must already exist under the object tagged DialogLayer; disabling its
            // close button makes the player pick an item to continue.
            GameObject dialogLayer = GameObject.FindGameObjectWithTag("DialogLayer");
            dialogLayer.transform.FindChild("EquipmentDialog/Btn_Close").GetComponent<Button>().interactable = false;
            ClickBG();
        }

        /// <summary>
        /// Any BG panel tap ends up here through OnBind; the "package" name is the only one treated
        /// differently.
        /// </summary>
        public void ClickBG(string name="")
        {
            if (isClick)
            {
                return;
            }
            if (name == "package")
            {
                if (package)
                {
                    return;
                }
                package = true;
            }
            isClick = true;
            // Returns the overlay to a single full blocker while the next step loads.
            OneMask();
            this.View.SetBGBtnInteractable(false);
            step++;
            // At or past the last step the view's LastStep runs and isClick stays true, so all
            // later calls return at once.
            if (step >= Singleton<StaticHttpData>.Instance.GetLastStep())
            {
                this.View.Invoke("LastStep",0);
            }
            else
            {
                // The id is taken before the request so the callback uses this step's id even
                // though step is a field.
                int sid = Singleton<StaticHttpData>.Instance.GetPlayerGuide(step);
                //本地记录不需要走网络
                if (step <= Singleton<UserModel>.Instance.NewHand)
                {
                    this.View.Invoke("Step" + sid, 0);
                    DestoryPoint();
                    //显示箭头，自身
                    isClick = false;
                    return;
                }
                // isClick is cleared only in this callback, so taps stay ignored until the server
                // answers.
                HTTP.JsonAct("?act=User.updateNewHand", null, delegate(GameResponse ret)
                {
                    this.View.Invoke("Step" + sid, 0);
                    DestoryPoint();
                    //显示箭头，自身
                    isClick = false;
                }, true);
            }
        }

        void SkipNewHand()
        {
            // After the server marks the tutorial finished, the overlay is destroyed, the
            // PlayLogFromServer component is re-enabled if one exists, and the combat screen
            // coroutine starts on M6Main.
            HTTP.JsonAct("?act=User.finishNewHand", null, delegate(GameResponse ret)
            {
                View.DestoryGO();
                if (GameObject.FindObjectOfType<PlayLogFromServer>() != null)
                {
                    GameObject.FindObjectOfType<PlayLogFromServer>().enabled = true;
                }
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat(null));
            }, true);
        }

        /// <summary>
        /// 使用预制体按钮
        /// </summary>
        /// <param name="go">GameObject.</param>
        /// <param name="rotation">If set to <c>true</c> rotation.</param>
        public void SetPointByGO(GameObject go,bool rotation,Transform parent)
        {
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so tagx is the
            // middle of the top edge and tagY is the bottom edge, or the top edge when rotation is
            // set. Corners x 100..300 and y 50..90 give (200, 50), or (200, 90).
            Vector3[] pos = new Vector3[4];
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.GetWorldCorners(pos);
            float tagY = pos[0].y;
            if (rotation)
            {
                tagY = tagY+(pos[1].y-pos[0].y);
            }
            float tagx = pos[1].x+(pos[2].x-pos[1].x)/2;
            Vector3 tpos = new Vector3(tagx, tagY, pos[0].z);
            //  通过按钮推算出指示点的位置
            if (pointGO != null)
            {
                DestoryPoint();
            }
            // The pointer prefab is loaded from Resources on every call and a new copy is made.
            UnityEngine.Object obj = Resources.Load("GUI/HUD/NewHandPoint");
            pointGO = UnityEngine.Object.Instantiate(obj) as GameObject;
            pointGO.transform.SetParent(parent);
            // A world position, unlike SetPoint, which takes a position local to parent.
            pointGO.transform.position = tpos;
            // SetParent keeps world transforms by default, which can change the local scale, so it
            // is reset afterwards.
            pointGO.transform.localScale = Vector3.one;
            if (!rotation)
            {
                pointGO.GetComponent<NewHandPoint>().Show();
            }
            else
            {
                pointGO.GetComponent<NewHandPoint>().ShowRotation();
            }
        }

        /// <summary>
        /// 使用预制体按钮
        /// </summary>
        /// <param name="pos">Position.</param>
        /// <param name="rotation">If set to <c>true</c> rotation.</param>
        public void SetPoint(Vector3 pos,bool rotation,Transform parent)
        {
            if (pointGO != null)
            {
                DestoryPoint();
            }
            UnityEngine.Object obj = Resources.Load("GUI/HUD/NewHandPoint");
            pointGO = UnityEngine.Object.Instantiate(obj) as GameObject;
            pointGO.transform.SetParent(parent);
            pointGO.transform.localPosition = pos;
            pointGO.transform.localScale = Vector3.one;
            if (!rotation)
            {
                pointGO.GetComponent<NewHandPoint>().Show();
            }
            else
            {
                pointGO.GetComponent<NewHandPoint>().ShowRotation();
            }
        }

        public void DestoryPoint()
        {
            if (pointGO == null)
            {
                return;
            }
            UnityEngine.Object.Destroy(pointGO);
            pointGO = null;
        }

        public void SetTipsDialog(Transform parent,string text,Vector3 pos)
        {
            if (TipsGO != null)
            {
                DestoryTips();
            }
            // Any previous tip is destroyed first so only one exists.
            TipsGO = DisplayUtils.CreateUiToParent("GUI/HUD/NewHandTips", parent);
            TipsGO.transform.FindChild("Text").GetComponent<Text>().text = text;
            float x = TipsGO.GetComponent<RectTransform>().sizeDelta.x;
            // Keeps the prefab width and sets the height to the text's preferred height plus 40; a
            // 60-unit text gives a 100-unit bubble.
            TipsGO.GetComponent<RectTransform>().sizeDelta = new Vector2(x, TipsGO.transform.FindChild("Text").GetComponent<Text>().preferredHeight+40);
            TipsGO.transform.localPosition = pos;
        }

        public void DestoryTips()
        {
            if (TipsGO == null)
            {
                return;
            }
            UnityEngine.Object.Destroy(TipsGO);
            TipsGO = null;
        }

        /// <summary>
        /// 全屏蔽遮罩
        /// </summary>
        public void OneMask()
        {
            // Hides view-level BG2..BG4 and the Mask group, leaving BG1 active as the only
            // blocker.
            for (int i = 2; i < 5; i++)
            {
                this.View.transform.FindChild("BG" + i).gameObject.SetActive(false);
            }
            _mask.gameObject.SetActive(false);
            this.View.transform.FindChild("BG1").gameObject.SetActive(true);
        }

        /// <summary>
        /// 使用代码位置做镂空遮罩
        /// </summary>
        /// <param name="pos">Position.</param>
        public void SetMask(Vector4 pos)
        {
            // pos holds the hole centre (x, y) relative to the screen centre, then its width (z)
            // and height (w).
            MLogger.Log("SetMask....");
            Transform tra = View.CachedTransform;
            _mask.gameObject.SetActive(false);
            for (int i = 1; i < 5; i++)//启用4块遮罩
            {
                tra.FindChild("BG" + i).gameObject.SetActive(true);
            }
            //左镂空mask大小:
            tra.FindChild("BG1").GetComponent<RectTransform>().sizeDelta = new Vector2(tra.FindChild("BG1").GetComponent<RectTransform>().sizeDelta.x, 0.5f * ScreenHeight - pos.y - 0.5f * pos.w);

            //上镂空mask大小:
            tra.FindChild("BG2").GetComponent<RectTransform>().sizeDelta = new Vector2(tra.FindChild("BG2").GetComponent<RectTransform>().sizeDelta.x, 0.5f * ScreenHeight + pos.y - 0.5f * pos.w);

            //右镂空mask大小:
            tra.FindChild("BG3").GetComponent<RectTransform>().sizeDelta = new Vector2(0.5f * ScreenWidth + pos.x - 0.5f * pos.z, pos.w);
            tra.FindChild("BG3").localPosition = new Vector3((tra.FindChild("BG3").localPosition.x), pos.y);

            //下镂空mask大小:
            tra.FindChild("BG4").GetComponent<RectTransform>().sizeDelta = new Vector2(0.5f * ScreenWidth - pos.x - 0.5f * pos.z, pos.w);
            tra.FindChild("BG4").localPosition = new Vector3((tra.FindChild("BG4").localPosition.x), pos.y);
        }

        /// <summary>
        /// Works in world space from the target's corners, using the panels cached under Mask
        /// rather than the view-level ones.
        /// </summary>
        public void SetMask(GameObject go)
        {
            //全关闭
            for (int i = 1; i < 5; i++)
            {
                View.CachedTransform.FindChild("BG" + i).gameObject.SetActive(false);
            }
            _mask.gameObject.SetActive(true);
            //mask填充参数
            Vector3[] pos = new Vector3[4];
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.GetWorldCorners(pos);
            // Screen width converted to UI units by the game's scale factor; used as the width of
            // the top and left panels.
            float width = Screen.width / M6Main.Instance.ScaleFactor;
            //top
            _bg2.position = pos[0];
            var w2 = _bgr2.anchoredPosition3D;
            _bgr2.anchoredPosition = Vector2.zero;
            _bgr2.sizeDelta = new Vector2(width, Math.Abs(w2.y));
            //left
            _bg1.position = pos[1];
            var w1 = _bgr1.anchoredPosition3D;
            _bgr1.anchoredPosition = Vector2.zero;
            _bgr1.sizeDelta = new Vector2(width, Math.Abs(w1.y));
            //right
            _bg3.position = pos[1];
            var w3 = _bgr3.anchoredPosition3D;
            // The side panels reuse BG1's offset for their y and take the target's own height, so
            // they fill only the target's row.
            _bgr3.anchoredPosition = new Vector3(0,w1.y);
            _bgr3.sizeDelta = new Vector2(w3.x, rt.sizeDelta.y);
            //down
            _bg4.position = pos[3];
            var w4 = _bgr4.anchoredPosition3D;
            _bgr4.anchoredPosition = new Vector3(0, w1.y);
            _bgr4.sizeDelta = new Vector2(Math.Abs(w4.x), rt.sizeDelta.y);
        }

        #region ViewController方法

        protected override void OnBind(NewHands view)
        {
            base.OnBind(view);
            Transform tra = view.CachedTransform;
            for (int i = 1; i < 5; i++)
            {
                // Old listeners are removed first so that binding the view again does not make one
                // tap advance several steps.
                tra.FindChild("BG" + i).GetComponent<Button>().onClick.RemoveAllListeners();
                tra.FindChild("BG" + i).GetComponent<Button>().onClick.AddListener(() =>
                {
                    this.ClickBG();
                });
            }
            //跳过新手引导
            view.SkipBtn.onClick.AddListener(() =>
            {
                SkipNewHand();
            });
        }

        protected override NewHands CreateView()
        {
            var request = Framework.MonoView.Create<NewHands>();
            request.View.name = LayerTagNames.NewHandLayer;
            request.View.Controller = this;
            // The view is parented under the object tagged NewHandLayer, and Clear later empties
            // that object.
            request.View.transform.SetParent(GameObject.FindGameObjectWithTag("NewHandLayer").transform);
            request.View.transform.localPosition = Vector3.zero;
            request.View.transform.localScale = Vector3.one;
            if (request.View.transform is RectTransform)
                (request.View.transform as RectTransform).sizeDelta = Vector2.zero;
            //暗处理，节约重复取址的消耗
            var t = request.View.transform;
            // Looked up once here; OneMask and both SetMask overloads use _mask, so the view must
            // be created before they are called.
            _mask = t.FindChild("Mask");
            _bg1 = _mask.FindChild("BG1");
            _bgr1 = _bg1.GetComponent<RectTransform>();
            _bg2 = _mask.FindChild("BG2");
            _bgr2 = _bg2.GetComponent<RectTransform>();
            _bg3 = _mask.FindChild("BG3");
            _bgr3 = _bg3.GetComponent<RectTransform>();
            _bg4 = _mask.FindChild("BG4");
            _bgr4 = _bg4.GetComponent<RectTransform>();
            return request.View;
        }

        #endregion

        public void Clear()
        {
            DestoryPoint();
            DestoryTips();
            // Destroys every child of NewHandLayer, which includes the view placed there by
            // CreateView.
            DisplayUtils.DestoryAllChildren(GameObject.FindGameObjectWithTag("NewHandLayer").transform);
        }

        /// <summary>
        /// Returns the single instance created when the class is loaded.
        /// </summary>
        public static NewHandsController Instance { get { return mInstance; } }
    }
}
