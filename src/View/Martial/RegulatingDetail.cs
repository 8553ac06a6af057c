/*
 * Shows the acupoint chart of one meridian at a time and lets the player unlock the next acupoint.
 * Init reads the unlocked acupoint sids from the server and derives the shared state: the next
 * acupoint to unlock and the meridian that holds it, whose sid is the acupoint sid divided by
 * 1000. ShowMeridians redraws a meridian's chart through CreatePoint, and the arrow buttons page
 * between meridians. The level-up button sends a charge request, and the success effect ends by
 * calling RefreshPanel to advance the state. Init has to complete before the buttons work, since
 * the unlocked list is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Martial
{

    public class RegulatingDetail : MonoBehaviour
    {
        public UnityEngine.UI.Image TitleImg;
        public GameObject RegulatingPont;
        public GameObject RegulatingLine;
        public Button LevelUpBtn;
        public Text PriceText;
        public Button LeftBtn;
        public Button RightBtn;
        public PowerNumView PowerGO;

        public Text CurrentInfoText;
        public GameObject CurrentInfoGO;
        /// <summary>
        /// Sids of acupoints already unlocked, filled from the server in Init and extended by
        /// RefreshPanel after each successful charge.
        /// </summary>
        private List<int> _hasRewardSids;//服务器获取
        /// <summary>
        /// Meridian holding _nextAcupoint. _currentMeridian is the one being viewed and can differ
        /// from it while paging.
        /// </summary>
        private MeridiansVO _nowMeridians;
        private int _currentMeridian;
        private int _nextAcupoint;
        /// <summary>
        /// Slide direction for the next redraw. True means moving right: the old chart leaves to
        /// the left and the new one enters from the right.
        /// </summary>
        private bool _fromLeft;
        private bool _isRegulate;

        private void Awake()
        {
            string s = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            this.transform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(s);
        }

        public void Init()
        {
            HTTP.JsonAct("?act=Acupoint.main", null, ret =>
            {
                _hasRewardSids = ret.data["sids"].GetType<int[]>().ToList();
                if (_hasRewardSids.Count > 0)
                {
                    // The meridian shown is that of the acupoint after the highest unlocked one.
                    // For example, highest 1005 with next 2001 gives meridian 2. A next_id of 0
                    // ends the chain, so the highest acupoint's own meridian is kept.
                    int nextMeridianSid = StaticHttpData.Instance.GetAcupointBySid(_hasRewardSids.Max()).next_id / 1000;
                    if (nextMeridianSid == 0)
                    {
                        _nowMeridians = StaticHttpData.Instance.GetMeridiansBySid(_hasRewardSids.Max() / 1000);
                    }
                    else
                    {
                        _nowMeridians = StaticHttpData.Instance.GetMeridiansBySid(nextMeridianSid);
                    }
                }
                else
                {
                    _nowMeridians =StaticHttpData.Instance.GetMeridiansBySid(1);
                }
                
                if (_hasRewardSids.Count > 0)
                {
                    _nextAcupoint = StaticHttpData.Instance.GetAcupointBySid(_hasRewardSids.Max()).next_id;
                }
                else
                {
                    // With nothing unlocked the next acupoint is 1001, and 1001 divided by 1000 is
                    // the meridian 1 chosen above.
                    _nextAcupoint = 1001;
                }
                // A next_id of 0 means the chain has no further acupoint, so the level-up button
                // is hidden.
                if(_nextAcupoint==0)
                {
                    LevelUpBtn.gameObject.SetActive(false);
                }


                _currentMeridian = _nowMeridians.sid;

                if (PowerGO != null)
                {
                    PowerGO.SetPowerNum(UserModel.Instance.MilitaryPower, 1f, true, true);
                }

                // Listeners are cleared first so repeated Init calls don't stack handlers.
                LevelUpBtn.onClick.RemoveAllListeners();
                LevelUpBtn.onClick.AddListener(LvUpBtn);

                _fromLeft = true;

                // The first drawing skips the slide animation.
                ShowMeridians(_nowMeridians.sid, false);
                SetPrice();
            }, true);
        }

        private void SetButton()
        {
              // Meridian 1 is the first page and gets no left arrow. A meridian with next_id 0 is
              // the last page and gets no right arrow.
              if(_currentMeridian==1)
              {
                  LeftBtn.gameObject.SetActive(false);
              }
              else
              {
                  LeftBtn.gameObject.SetActive(true);
              }
              if (StaticHttpData.Instance.GetMeridiansBySid(_currentMeridian).next_id == 0)
              {
                  RightBtn.gameObject.SetActive(false);
              }
              else
              {
                  RightBtn.gameObject.SetActive(true);
              }
            
            // SetButton runs on every redraw, so old listeners are removed before the paging
            // handlers are added again.
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(() =>
            {
                _fromLeft = false;
                // Paging steps the viewed sid by one and redraws with the slide. _nowMeridians and
                // _nextAcupoint are left as they are.
                _currentMeridian --;
                ShowMeridians(_currentMeridian);
            });
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(() =>
            {
                _fromLeft = true;
                _currentMeridian ++;
                ShowMeridians(_currentMeridian);
            });
           }

        private void ShowMeridians(int merisid, bool showEffect= true)
        {
            SetButton();
            string s = ResourceManager.GetPath(false, true, "Regulating/zi_" + merisid); 
            TitleImg.overrideSprite = Resources.Load<Sprite>(s); 

            // acupoint_id is a semicolon-separated list of acupoint sids. Sids with no acupoint
            // record are dropped, and the list order sets the order in which nodes are chained by
            // lines.
            string[] strids = StaticHttpData.Instance.GetMeridiansBySid(merisid).acupoint_id.Split(';');
            List<AcupointVO> acupoints =
                strids.Select(id => StaticHttpData.Instance.GetAcupointBySid(int.Parse(id))).Where(
                    acupoint => acupoint != null).ToList();
            if (showEffect)
            {
                // With the effect, the old chart slides 640 units the opposite way over 0.1 s, and
                // the new nodes are built only when that tween completes. Without it they are
                // built at once.
                int posoffset = _fromLeft ? 640 : -640; 
                RegulatingPont.transform.DOLocalMoveX(-posoffset, 0.1f);
                RegulatingLine.transform.DOLocalMoveX(-posoffset, 0.1f).OnComplete(() =>
                {
                    CreatePoint(acupoints, showEffect);
                });
            }
            else
            {
                CreatePoint(acupoints, showEffect);
            }
        }

        private void CreatePoint(List<AcupointVO> acupoints, bool showEffect)
        {
            int offset = _fromLeft ? 640 : -640;
            GameObject preNode = null;
            // Old nodes and lines are destroyed first, so node names (the acupoint sids) are
            // unique within RegulatingPont for RefreshPanel's lookups.
            DisplayUtils.DestoryAllChildren(RegulatingPont.transform);
            DisplayUtils.DestoryAllChildren(RegulatingLine.transform);

            if (showEffect)
            {
                // The new chart starts 640 units off on the entering side and slides to 0 in 0.1
                // s.
                RegulatingPont.transform.localPosition = new Vector3( offset, 0);
                RegulatingPont.transform.DOLocalMoveX(0, 0.1f);
                RegulatingLine.transform.localPosition = new Vector3(offset, 0);
                RegulatingLine.transform.DOLocalMoveX(0, 0.1f);
            }

            Vector2 pontsize = new Vector2(RegulatingPont.GetComponent<RectTransform>().rect.width,RegulatingPont.GetComponent<RectTransform>().rect.height);
            // Acupoint coordinates are scaled from a 580 by 533 layout to the actual rect. For
            // example, with a 580-wide rect the scale is 1 and x 290 lands at 0, the centre.
            Vector2 realpontsize=new Vector2(pontsize.x/580,pontsize.y/533);
            for (int i = 0; i < acupoints.Count; i++)
            {
                GameObject acupointGO= DisplayUtils.CreateUiToParent("GUI/Martial/Regulating/Acupoint",RegulatingPont.transform);
                acupointGO.GetComponent<RectTransform>().anchorMax = Vector2.zero;
                acupointGO.GetComponent<RectTransform>().anchorMin = Vector2.zero;
                // The y centre is further scaled by 960 over the height the screen would have at a
                // width of 640. That inner value uses integer arithmetic: on a 1920 by 1080 screen
                // it is 1080*640/1920 = 360, so the factor is 960/360, about 2.67.
                acupointGO.transform.localPosition= new Vector3((acupoints[i].x-0.5f* pontsize.x)*realpontsize.x , (acupoints[i].y-pontsize.y*0.5f*(960f/(Screen.height*640/Screen.width))) * realpontsize.y);
                // State 1 marks an unlocked acupoint, 2 the next one to unlock and 0 any other.
                // State 2 wins when both hold.
                int state = 0;
                if (_hasRewardSids.Contains(acupoints[i].sid))
                {
                    state = 1;
                }
                if (_nextAcupoint == acupoints[i].sid)
                {
                    state = 2;
                }
                
                acupointGO.GetComponent<AcupointView>().Init(acupoints[i], state);
                // Naming the node by its sid lets RefreshPanel find it with FindChild.
                acupointGO.name = acupoints[i].sid.ToString();

                //连线   
                
                if (preNode != null)
                {
                    // Each node after the first is joined to the previous one by a 10-wide line
                    // whose height is the distance between them.
                    float distance = Vector3.Distance(preNode.transform.localPosition, acupointGO.transform.localPosition);
                                      
                    var prepos = preNode.transform.localPosition;
                    var selpos = acupointGO.transform.localPosition;

                    // The rotation is the slope's angle in degrees minus 90. For example, a slope
                    // of 1 gives atan 45° and a rotation of -45°.
                    float angle = (float)-(90 - (Math.Atan((selpos.y - prepos.y) / (selpos.x - prepos.x)) * 180 / Math.PI));

                    GameObject line = DisplayUtils.CreateUiToParent("GUI/Martial/Regulating/Line", RegulatingLine.transform);
                    line.GetComponent<RectTransform>().sizeDelta = new Vector2(10, distance);
                    line.transform.localEulerAngles=new Vector3(0,0,angle);
                    // The line is placed at the endpoint with the larger x, or at the current node
                    // when the x values are equal.
                    if (prepos.x>selpos.x)
                    {
                        line.transform.localPosition = new Vector3(prepos.x,prepos.y);
                    }
                    else
                    {
                        line.transform.localPosition = new Vector3(selpos.x, selpos.y);
                    }

                }
                preNode = acupointGO;
            }
       }

        /// <summary>
        /// Called when the success effect of a charge ends.
        /// </summary>
        private void RefreshPanel()
        {
            _hasRewardSids.Add(_nextAcupoint);

            // If the player paged away, the meridian holding the unlocked acupoint is redrawn
            // without animation, so its node exists before its state is set.
            if (RegulatingPont.transform.FindChild(_nextAcupoint.ToString()) == null)
            {
                _currentMeridian = _nowMeridians.sid;
                ShowMeridians(_nowMeridians.sid, false);
            }
            RegulatingPont.transform.FindChild(_nextAcupoint.ToString()).GetComponent<AcupointView>().SetState(1);
            int nextacupoint = StaticHttpData.Instance.GetAcupointBySid(_nextAcupoint).next_id;
            // A move into a new meridian takes the view there with the slide. For example, 1005 to
            // next 2001 compares 2 > 1. A next of 0 gives 0 and takes the other branch.
            if (nextacupoint / 1000 > _nextAcupoint / 1000)
            {
                _nextAcupoint = nextacupoint;
                _nowMeridians = StaticHttpData.Instance.GetMeridiansBySid(_nextAcupoint / 1000);
                _currentMeridian = _nowMeridians.sid;
                ShowMeridians(_nowMeridians.sid);
            }
            else
            {
                _nextAcupoint = nextacupoint;
                // A next of 0 ends the chain and hides the button. Otherwise the next node on the
                // same chart is marked as the target.
                if (_nextAcupoint == 0)
                {
                    LevelUpBtn.gameObject.SetActive(false);
                }
                else
                {
                    RegulatingPont.transform.FindChild(_nextAcupoint.ToString()).GetComponent<AcupointView>().SetState(2);
                }
            }
            SetPrice();
        }

        private void SetPrice()
        {
            AcupointVO vo = null;
            // The price shows 0 and the info panel is hidden when there is no next acupoint or its
            // record is missing.
            if (_nextAcupoint != 0)
            {
                vo = StaticHttpData.Instance.GetAcupointBySid(_nextAcupoint);
            }
            if (vo != null)
            {
                PriceText.text = vo.cop_num.ToString();
                CurrentInfoGO.gameObject.SetActive(true);
                CurrentInfoText.text = GetInfoText(vo);
            }
            else
            {
                PriceText.text = "0";
                CurrentInfoGO.gameObject.SetActive(false);
            }

        }



        private string GetInfoText(AcupointVO _acupointInfo)
        {
            string text = _acupointInfo.name;
            text += LanguageSystem.Instance.getText("martial", "not activate");
            text += "\n";
            string fontcolour;
            // The colour passed to the template depends on whether the player's level has reached
            // the acupoint's unlock level.
            if (UserModel.Instance.Level < _acupointInfo.unlock)
            {
                fontcolour = "E41401";
            }
            else
            {
                fontcolour = "57F10B";
            }
            // The template receives the effect lines, the colour, the unlock level and the chance.
            text += LanguageSystem.Instance.getReplaceTxt("martial", "regulating point",getEffectString(_acupointInfo), fontcolour,_acupointInfo.unlock,_acupointInfo.chance);
            return text;
        }

        private string getEffectString(AcupointVO _acupointInfo)
        {
            // Each positive stat adds a localized label, a plus sign and its value on its own
            // line. For example, hp 50 and attack 10 give two lines, and zero or negative stats
            // are skipped.
            string text = string.Empty;
            
            if (_acupointInfo.hp > 0)
            {
                text += LanguageSystem.Instance.getText("common", "hp") + "+" + _acupointInfo.hp+"\n";
            }
            if (_acupointInfo.mp > 0)
            {
                text += LanguageSystem.Instance.getText("common", "mp") + "+" + _acupointInfo.mp + "\n";
            }
            if (_acupointInfo.attack > 0)
            {
                text += LanguageSystem.Instance.getText("common", "attack") + "+" + _acupointInfo.attack + "\n";
            }
            if (_acupointInfo.armor > 0)
            {
                text += LanguageSystem.Instance.getText("common", "armor") + "+" + _acupointInfo.armor + "\n";
            }
            if (_acupointInfo.hit > 0)
            {
                text += LanguageSystem.Instance.getText("common", "hit") + "+" + _acupointInfo.hit + "\n";
            }
            if (_acupointInfo.dodge > 0)
            {
                text += LanguageSystem.Instance.getText("common", "dodge") + "+" + _acupointInfo.dodge + "\n";
            }
            if (_acupointInfo.crit > 0)
            {
                text += LanguageSystem.Instance.getText("common", "crit") + "+" + _acupointInfo.crit + "\n";
            }
            if (_acupointInfo.uncrit > 0)
            {
                text += LanguageSystem.Instance.getText("common", "uncrit") + "+" + _acupointInfo.uncrit + "\n";
            }
            // The trailing newline is dropped. With no positive stat the result stays empty.
            return text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
        }

        private void LvUpBtn()
        {
            #region 网络请求

            // Level and gold are checked locally before any request. Too little gold offers the
            // gold shop instead.
            AcupointVO acupoint = StaticHttpData.Instance.GetAcupointBySid(_nextAcupoint);
            if (UserModel.Instance.Level < acupoint.unlock)
            {
                DialogSystem.Instance.ShowConfirmDialog("主宰您等级不够!");
                return;
            }
            if (UserModel.Instance.Gold < acupoint.cop_num)
            {
                DialogSystem.Instance.ShowAffirmDialog("主宰，咱钱不够了，去点石成金吧！", "金币不足", () =>
                {
                    ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
                });
                return;
            }

            WWWForm form = new WWWForm();
            form.AddField("sid", _nextAcupoint);
            // flag 1 means the charge succeeded: the success effect runs RefreshPanel when it
            // ends, and the power number shows for 1.5 s. Otherwise a failure effect plays and
            // then redraws the meridian of _nowMeridians.
            HTTP.JsonAct("?act=Acupoint.charge", form, ret =>
            {
                if ((int)ret.data["flag"] == 1)
                {
                    CreateEffect("VFX/u_jhc", MartialController.Instance.View.gameObject,RefreshPanel);
                    if (PowerGO != null)
                    {
                        PowerGO.gameObject.SetActive(true);
                        PowerGO.SetPowerNum(UserModel.Instance.MilitaryPower, 1.5f, true, true);
                        M6Main.Instance.DelayExecute(1.5f, () =>
                        {
                            PowerGO.gameObject.SetActive(false);
                        });
                    }
                }
                else
                {
                    CreateEffect("VFX/u_jhs", MartialController.Instance.View.gameObject, () =>
                    {
                        ShowMeridians(_nowMeridians.sid, false);
                    });
                }
            }, true);

            #endregion        
        }

        /// <summary>
        /// State of the single effect this view shows at a time, together with the callback to run
        /// when it is removed.
        /// </summary>
        private bool isShowEffect = false;
        GameObject UIEffect;
        Action EffectCallBack;

        public void CreateEffect(string VFXPath, GameObject parent, Action CallBack=null)
        {
            // A running effect is removed first, which also runs its pending callback.
            if (isShowEffect == true)
            {
                DestoryEffect();
            }

            isShowEffect = true;
        
            UnityEngine.Object effectPrefab = Resources.Load(VFXPath);
            UIEffect = Instantiate(effectPrefab) as GameObject;
            EffectCallBack = CallBack;
            if (parent != null)
                UIEffect.transform.SetParent(parent.transform);
      

            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;

            // The effect is removed after its particle system's duration, which runs the callback.
            // The null check skips this when the effect was already removed.
            float duration = UIEffect.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(duration, () => { 
                if(UIEffect == null)
                return;
                DestoryEffect();
            });
        }

        /// <summary>
        /// UIEffect and the flag are cleared before the callback runs, and the callback is cleared
        /// after it runs.
        /// </summary>
        public void DestoryEffect()
        {
            Destroy(UIEffect);
            UIEffect = null;
            isShowEffect = false;
            if (EffectCallBack != null)
                EffectCallBack();
            EffectCallBack = null;
        }

        /// <summary>
        /// Disabling the view removes any effect and runs its pending callback, so a pending
        /// RefreshPanel still updates the panel state.
        /// </summary>
        protected void OnDisable()
        {
            DestoryEffect();
        }

    }


}
