/*
 * Drives the screen for advancing an artifact: the eternal and mount kinds each have their own
 * branch, and every other ArtifactType shares a default branch. Show(type) stores the kind, wires
 * the progress-tips button, and calls UpdateArtifact. UpdateArtifact reads the user's level id and
 * progress from UserModel, looks up the current and next ArtifactVO in StaticHttpData, fills the
 * cost text, progress bar and next-level stats, and asks a lazily found UI3DCamera to display the
 * model. The ArtifactController in Controller supplies the auto-advance flag, and OnHide tells it
 * to stop. _lastProgessValue carries progress between updates so that a changed update can float
 * the amount gained.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using System;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/ArtifactView")]
    public class ArtifactView : SceneBase
    {
        public Button Btn_Return;
        public Text Txt_Fighting;
        public Text Txt_Defense;
        public Text Txt_Life;
        public ImgStrView Isv_power;
        public ImgStrView Isv_Add;
        public Image Img_ArtifactName;
        public UVImage UVI_ArtifactAdvanceLevel;
        public Slider Slider_Progress;
        public Text Txt_Progress;
        public Text Txt_Consume;
        public Toggle Toggle_AutoBuy;

        public Button Btn_Advance;
        public Button Btn_AutoAdvance;
        public Button Btn_StopAutoAdvance;
        public Button Btn_DiamondAdvance;

        /// <summary>
        /// Cached once per view; the progress, tips and model choice all read the player's artifact
        /// ids and progress from this model.
        /// </summary>
        readonly UserModel _userModel = Singleton<UserModel>.Instance;

        /// <summary>
        /// Resting local position of the floating gain label, captured in Show and restored before
        /// each float animation so repeated gains start from the same spot.
        /// </summary>
        private Vector3 _isvAddInitPosition;
        /// <summary>
        /// Progress shown for the selected kind, including the temporary part (for example saved 20
        /// plus temporary 10 gives 30).
        /// </summary>
        private int _curProgessValue;
        /// <summary>
        /// Progress from the previous UpdateArtifact call, used to compute the gain shown in
        /// Isv_Add.
        /// </summary>
        private int _lastProgessValue;

        private ArtifactType _type;
        public ArtifactType Type { get { return _type; } }
        UI3DCamera _ui3dCamera;
        /// <summary>
        /// Searches the scene only until a camera is found, then reuses the cached reference.
        /// </summary>
        UI3DCamera ui3dCamera
        {
            get
            {
                return _ui3dCamera ?? (_ui3dCamera = FindObjectOfType<UI3DCamera>());
            }
        }
        private Tweener _addTweener;

        /// <summary>
        /// Fills the localized auto-buy label and loads language-dependent sprites into the named
        /// child images. These paths must match the prefab hierarchy, or Find returns null and the
        /// call throws.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Toggle_AutoBuy.transform.FindChild("Label").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("artifact", "AdvanceAutoLabel");
            string txtPath = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().texture = Resources.Load<Texture>(txtPath);
            txtPath = ResourceManager.GetPath(false, true, "Attribute/zi_zuanshijinejie");
            CachedTransform.Find("Bottom2/DiamondAdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(txtPath);
            txtPath = ResourceManager.GetPath(false, true, "Attribute/zi-tingzhijinjie");
            CachedTransform.Find("Bottom2/StopAutoAdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(txtPath);
            txtPath = ResourceManager.GetPath(false, true, "Attribute/zi-kaishijinjie");
            CachedTransform.Find("Bottom2/AdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(txtPath);
            txtPath = ResourceManager.GetPath(false, true, "Attribute/zi-zidongjinjie");
            CachedTransform.Find("Bottom2/AutoAdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(txtPath);
            txtPath = ResourceManager.GetPath(false, true, "Attribute/zi-fanhui");
            CachedTransform.Find("ReturnBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(txtPath);
            txtPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(txtPath);
        }

        /// <summary>
        /// Stops any running auto-advance so it does not continue while the screen is hidden. It
        /// reads the field rather than the property, so it never triggers a scene search and only
        /// removes a model if a camera was already found.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();

            (Controller as ArtifactController).StopAutoAdvance();
            if (_ui3dCamera)
            {
                _ui3dCamera.DestoryArtifact(this);
            }
        }


        /// <summary>
        /// Entry point for opening the screen on one artifact kind; the type must be set before
        /// Show, because UpdateArtifact branches on it.
        /// </summary>
        public void Show(ArtifactType type)
        {
            // Hides any leftover gain label and records its position as the base for later float
            // animations.
            Isv_Add.gameObject.SetActive(false);
            _isvAddInitPosition = Isv_Add.transform.localPosition;

            _type = type;
            // Listeners are cleared first so that reopening the screen does not stack duplicate
            // tip handlers on the same button.
            Slider_Progress.transform.FindChild("ProgressTips").GetComponent<Button>().onClick.RemoveAllListeners();
            Slider_Progress.transform.FindChild("ProgressTips").GetComponent<Button>().onClick.AddListener(() =>
            {
                int tmp;
                // The kind is read when the button is clicked, not when the handler is attached,
                // so the temporary amount always matches the current _type.
                switch (_type)
                {
                    case ArtifactType.eternal:
                        tmp = _userModel.ArtifactValues.tmpeternalsch;
                        break;
                    case ArtifactType.mount:
                        tmp = _userModel.ArtifactValues.tmpmountsch;
                        break;
                    default:
                        tmp = _userModel.ArtifactValues.tmplikewisesch;
                        break;
                }

                // Computes the time left until the next local midnight. Midnight is turned into
                // whole seconds (10,000,000 ticks per second after subtracting a fixed tick
                // offset) and compared against TimeManager.NowServer. For example, a 3,725 second
                // difference becomes 1h 2m 5s in the tip.
                DateTime tomorrow = DateTime.Today;
                tomorrow += new TimeSpan(1, 0, 0, 0);
                Int64 tomorrowTimestamp = (tomorrow.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
                TimeSpan ts = new TimeSpan(0, 0, (int)(tomorrowTimestamp - TimeManager.NowServer));
                string tips = Singleton<LanguageSystem>.Instance.getText("artifact", "Progress Tips");
                tips += "\n\n";
                tips += Singleton<LanguageSystem>.Instance.getReplaceTxt("artifact", "Progress Tips2", tmp, ts.Hours, ts.Minutes, ts.Seconds);
                DialogSystem.Instance.ShowTipsDialog(tips, 500, null);
            });
            Show();
        }

        /// <summary>
        /// Runs the base show first so the object is active; otherwise UpdateArtifact's
        /// activeInHierarchy check would return early.
        /// </summary>
        private void Show()
        {
            base.Show();
            UpdateArtifact(false);
        }

        /// <summary>
        /// Rebuilds every widget for the current kind. isChange is true for a progress change after
        /// an advance; it animates the bar and floats the gain. With false, values are set
        /// directly.
        /// </summary>
        public void UpdateArtifact(bool isChange)
        {
            // Skips all work while the screen is inactive, so calls from outside do not spawn a 3D
            // model for a hidden view.
            if (!CachedGameObject.activeInHierarchy) return;


            string modelName;
            Quaternion rotation;
            Int32 id;
            Int32 tmpSch;
            // Each kind picks a model name prefix, a display rotation, the user's current artifact
            // id and its temporary progress. The shown progress is saved progress plus temporary
            // progress.
            switch (_type)
            {
                case ArtifactType.eternal:
                    modelName = "wing_rank";
                    rotation = Quaternion.AngleAxis(270, Vector3.right);
                    id = _userModel.Eternal;
                    tmpSch = _userModel.ArtifactValues.tmpeternalsch;
                    _curProgessValue = _userModel.ArtifactValues.eternalsch + tmpSch;
                    break;
                case ArtifactType.mount:
                    modelName = "horse_rank";
                    rotation = Quaternion.AngleAxis(230, Vector3.up);
                    id = _userModel.Mount;
                    tmpSch = _userModel.ArtifactValues.tmpmountsch;
                    _curProgessValue = _userModel.ArtifactValues.mountsch + tmpSch;
                    break;
                default:
                    modelName = "weapon_rank";
                    rotation = Quaternion.identity;
                    id = _userModel.Likewise;
                    tmpSch = _userModel.ArtifactValues.tmplikewisesch;
                    _curProgessValue = _userModel.ArtifactValues.likewisesch + tmpSch;
                    break;
            }


            ArtifactVO curArtifact = Singleton<StaticHttpData>.Instance.GetArtifact(id);
            // Stats, name and model all describe the next level, which is what the player is
            // advancing toward.
            ArtifactVO nextArtifact = Singleton<StaticHttpData>.Instance.GetArtifact(curArtifact.next_id);
            ItemVO itemVO = Singleton<StaticHttpData>.Instance.GetItem(curArtifact.item_id);
            // Stock counts both the main material and the second item id, so either item counts
            // toward the displayed amount. The text shows this total against curArtifact.item_num.
            int itemNum = Singleton<PackageModel>.Instance.GetItemNumById(itemVO.itemId, true) + Singleton<PackageModel>.Instance.GetItemNumById(curArtifact.item2_id, true);
            Txt_Consume.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("artifact", "use material", itemVO.name, itemNum, curArtifact.item_num);
            // The bar fills against the current level's schedule_max, not the next level's.
            SetProgress(_curProgessValue, tmpSch, curArtifact.schedule_max, isChange);

            string txtPath = ResourceManager.GetPath(false, true, "Artifact/name_" + nextArtifact.sid);
            UVI_ArtifactAdvanceLevel.SetCur(nextArtifact.level);
            Img_ArtifactName.sprite = Resources.Load<Sprite>(txtPath);
            Isv_power.SetValue(nextArtifact.MilitaryPower, false, ImgStrView.PivotType.Left);
            Txt_Fighting.text = nextArtifact.attack.ToString();
            Txt_Defense.text = nextArtifact.armor.ToString();
            Txt_Life.text = nextArtifact.hp.ToString();

            // Any running float is killed before restarting, so rapid advances restart the label
            // at its base position instead of continuing a half-finished move.
            if (isChange)
            {
                if (_addTweener != null && _addTweener.IsPlaying())
                {
                    _addTweener.Kill();
                }
                Isv_Add.transform.localPosition = _isvAddInitPosition;
                Isv_Add.gameObject.SetActive(true);
                // The gain is the difference from the previous update. For example, progress
                // rising from 30 to 45 floats "15", which moves 60 units up over 0.6 seconds and
                // then hides.
                Isv_Add.SetValue((_curProgessValue - _lastProgessValue).ToString(), ImgStrView.PivotType.Left);
                _addTweener = Isv_Add.GetComponent<Transform>().DOLocalMoveY(_isvAddInitPosition.y + 60, 0.6f).SetEase(Ease.Linear);
                _addTweener.OnComplete(() =>
                {
                    Isv_Add.gameObject.SetActive(false);
                });
            }

            // Only one of the start-auto and stop-auto buttons is visible at a time, according to
            // the controller's state.
            bool isAutoAdvance = (Controller as ArtifactController).IsAutoAdvance;
            Btn_AutoAdvance.gameObject.SetActive(!isAutoAdvance);
            Btn_StopAutoAdvance.gameObject.SetActive(isAutoAdvance);
            // Stored after the gain is computed so the next changed update measures from this
            // value.
            _lastProgessValue = _curProgessValue;

            Vector3 pos;

            // The next level number is appended to the prefix, so a mount advancing to level 3
            // gives "horse_rank3". The same string picks the camera position below and names the
            // model to show.
            modelName += nextArtifact.level;
            switch (modelName)
            {
                case "weapon_rank1":
                // Unlisted names, including levels beyond 10, fall back to the weapon level 1
                // placement.
                default:
                    pos = new Vector3(0f, -0.76f, 7f);
                    break;
                case "weapon_rank2":
                    pos = new Vector3(0f, -0.88f, 8f);
                    break;
                case "weapon_rank3":
                    pos = new Vector3(0f, -1.00f, 9.6f);
                    break;
                case "weapon_rank4":
                    pos = new Vector3(0f, -1.14f, 11.4f);
                    break;
                case "weapon_rank5":
                    pos = new Vector3(0f, -1.30f, 12.8f);
                    break;
                case "weapon_rank6":
                    pos = new Vector3(0f, -1.30f, 14.4f);
                    break;
                case "weapon_rank7":
                    pos = new Vector3(0f, -1.56f, 15.6f);
                    break;
                case "weapon_rank8":
                    pos = new Vector3(0f, -1.60f, 17.2f);
                    break;
                case "weapon_rank9":
                    pos = new Vector3(0f, -1.80f, 19.0f);
                    break;
                case "weapon_rank10":
                    pos = new Vector3(0f, -2.00f, 20.0f);
                    break;
                case "wing_rank1":
                    pos = new Vector3(0, -0.20f, 15);
                    break;
                case "wing_rank2":
                    pos = new Vector3(0, 0, 18);
                    break;
                case "wing_rank3":
                    pos = new Vector3(0, -0.20f, 15);
                    break;
                case "wing_rank4":
                    pos = new Vector3(0, 0, 24f);
                    break;
                case "wing_rank5":
                    pos = new Vector3(0, 0, 23);
                    break;
                case "wing_rank6":
                    pos = new Vector3(0, 0, 21);
                    break;
                case "wing_rank7":
                    pos = new Vector3(0, 0, 20);
                    break;
                case "wing_rank8":
                    pos = new Vector3(0, 0, 21);
                    break;
                case "wing_rank9":
                    pos = new Vector3(0, 0, 24f);
                    break;
                case "wing_rank10":
                    pos = new Vector3(0, 0, 24f);
                    break;
                case "horse_rank1":
                    pos = new Vector3(0f, -1.54f, 10.7f);
                    break;
                case "horse_rank2":
                    pos = new Vector3(0f, -1.88f, 13.2f);
                    break;
                case "horse_rank3":
                    pos = new Vector3(0f, -1.48f, 10.7f);
                    break;
                case "horse_rank4":
                    pos = new Vector3(0f, -2.3f, 10.46f);
                    break;
                case "horse_rank5":
                    pos = new Vector3(0f, -1.9f, 13.97f);
                    break;
                case "horse_rank6":
                    pos = new Vector3(0f, -2.4f, 14f);
                    break;
                case "horse_rank7":
                    pos = new Vector3(0f, -2.4f, 12f);
                    break;
                case "horse_rank8":
                    pos = new Vector3(0f, -2f, 10.6f);
                    break;
                case "horse_rank9":
                    pos = new Vector3(0f, -2.42f, 13.8f);
                    break;
                case "horse_rank10":
                    pos = new Vector3(0f, -2.4f, 13.8f);
                    break;
            }

            // A shared vertical lift applies to every model, and eternal models get 0.8 more. For
            // example, weapon_rank3 ends at y = -1.00 + 1.58 = 0.58, and wing_rank2 ends at y = 0
            // + 1.58 + 0.8 = 2.38.
            pos.y += 1.58f;

            if (_type == ArtifactType.eternal)
            {
                pos.y += 0.8f;
            }
            ui3dCamera.ShowArtifact(modelName, pos, rotation, this, 1);
        }

        /// <summary>
        /// Sets the bar to current/max and writes the label with the temporary part in parentheses.
        /// For example, current 30, tmpSch 10 and max 120 give a bar at 0.25 and a label "30(10)".
        /// </summary>
        public void SetProgress(double current, int tmpSch, double max, bool isChange)
        {
            // A zero maximum would divide by zero, so the bar is reset and the label shows 0
            // instead.
            if (max == 0)
            {
                Slider_Progress.value = 0;
                Txt_Progress.text = Singleton<LanguageSystem>.Instance.getText("artifact", "current blessP") + "<color=#00ff00>0</color>";
                return;
            }
            float value = (float)(current / max);

            // Changed updates tween the bar over 0.6 seconds to match the floating gain label;
            // other updates jump straight to the value.
            if (isChange)
            {
                Slider_Progress.DOValue(value, 0.6f);
            }
            else
            {
                Slider_Progress.value = value;
            }
            Txt_Progress.text = string.Format(Singleton<LanguageSystem>.Instance.getText("artifact", "current blessP") + " <color=#00ff00>{0}<color={1}>({2})</color></color>", current,"#F6D000", tmpSch);
        }

        GameObject UIEffect;
        Action EffectCallBack;

        /// <summary>
        /// Instantiates the effect prefab at the parent's origin with unit scale and no rotation.
        /// It schedules DestoryEffect after the particle system's duration. The prefab needs a
        /// ParticleSystem on its root, or reading its duration throws.
        /// </summary>
        public void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null)
        {
            UIEffect = UnityEngine.Object.Instantiate(Resources.Load(VFXPath)) as GameObject;
            EffectCallBack = CallBack;
            if (parent != null)
            {
                UIEffect.transform.SetParent(parent.transform);
            }
            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;
            float time = UIEffect.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(time, () =>
            {
                // If DestoryEffect has already cleared the effect, the delayed call does nothing,
                // so the callback is not run a second time.
                if (UIEffect == null)
                {
                    return;
                }
                DestoryEffect();
            });
        }
        /// <summary>
        /// Destroys the tracked effect, then runs and clears the stored callback so it fires at
        /// most once per effect.
        /// </summary>
        public void DestoryEffect()
        {
            UnityEngine.Object.Destroy(UIEffect);
            UIEffect = null;
            if (EffectCallBack != null) EffectCallBack();
            EffectCallBack = null;
        }
    }
}
