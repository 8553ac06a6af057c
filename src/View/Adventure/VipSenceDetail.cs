/*
 * One row in the VIP scene list, showing the scene icon, name, today's clear count against the
 * daily limit and the required VIP level. SetData stores the scene config and count, then redraws.
 * Tapping the row checks the daily limit and the VIP level, then posts the scene id to the fight
 * action and hands the returned combat log to CombatUIController. When playback finishes, a win
 * adds one to the local count and the row redraws.
 */
using UnityEngine;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Combat.Data;



namespace Galletor.Hunter.View.Adventure
{
    public class VipSenceDetail : MonoBehaviour 
    {
        public Image SenceIcon;
        public Text SenceName;
        public Text SenceStatue;
        public ImgStrView VipLvISV;
        public Button ViewDropBtn;

        private VipSenceVO data;
        private int fightTime;

        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Adventure/diaoluo");
            transform.Find("DropIcon/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Adventure/zhuanshufuben");
            transform.Find("VIPNum/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            
        }

        public void SetData(VipSenceVO info, int time)
        {
            data = info;
            fightTime = time;
            SetVipSenceInfo();
            // Listeners are cleared before adding, so reusing the row with new data leaves one
            // handler per button.
            ViewDropBtn.onClick.RemoveAllListeners();
            ViewDropBtn.onClick.AddListener(ClickDropBtn);
            base.GetComponent<Button>().onClick.RemoveAllListeners();
            base.GetComponent<Button>().onClick.AddListener(ClickVipSence);
            
        }

        void SetVipSenceInfo()
        {
            SenceIcon.overrideSprite = Resources.Load<Sprite>("icon/VipSence/"+data.scene_icon);
            // Red while today's count is below limit_num, green once it is reached; e.g. 1 of 3
            // shows a red "(1/3)" and the not-cleared text, while 3 of 3 shows green.
            string color = fightTime < data.limit_num ? "#E41401" : "#57F10B";
            SenceName.text = string.Format("{0} <color={1}>({2}/{3})</color>", data.name, color, fightTime, data.limit_num);
            SenceStatue.text = string.Format("<color={0}>今日{1}通关</color>", color, fightTime < data.limit_num ? "未" : "已");
            VipLvISV.SetValue(data.vip_lv, false, ImgStrView.PivotType.Left);
            
        }

        void ClickDropBtn()
        {
            DialogSystem.Instance.ShowVipDropDlg(data.drop_id);
        }

        void ClickVipSence()
        {
            // The limit check runs before the VIP check, so a player failing both sees only the
            // limit message.
            if (fightTime >= data.limit_num)
            {
                DialogSystem.Instance.ShowConfirmDialog("今日次数已用完", null);
                return;
            }
            if (Singleton<UserModel>.Instance.Viplv < data.vip_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog("主宰VIP等级不够", null);
                return;
            }


            BattleVipSence();
        }

        void BattleVipSence()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", data.sid);
            HTTP.JsonAct(
                "?act=Fight.fightVipSence",
                form,
                ret =>
                {
                    var log = ret.data.GetType<CombatLog>();
                    M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveVipSenceData(log, () =>
                    {
                        if (log.IsWin)
                        {
                            // Only wins add to the daily number shown here; the row is redrawn
                            // after any result.
                            ++fightTime;
                        }
                        SetVipSenceInfo();
                    }));
                });
        }
    }
}
