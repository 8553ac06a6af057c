/*
 * Runs the martial skills panel. It loads the unequipped skill ids from the server and fills five
 * equip slots from the user's skill ids. It then switches between a detail panel for the selected
 * slot and a grid of unequipped skills to swap in. chooseBringSkill holds the index of the
 * selected slot, and the exchange, unload, equip and level-up paths all read it to pick a child of
 * BringSkillList, so SetSkill must have built the slots first. Skill points show a countdown that
 * TimerCallBack advances through the timer ticked in Update, and a finished level-up or point
 * purchase redraws the slot through SetBuyOver.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Model.User;
using DG.Tweening;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.NewHand;


namespace Galletor.Hunter.Controller.Martial
{
	public class MartialDetail : MonoBehaviour
	{
		public Text LastPointText;
		
		
		public GameObject BringSkillList;
		public GameObject martialState;
		public GameObject ChooseMartial;
		public GameObject LockMartial;
		public GameObject NoEquipSkillGrid;
		public Button Btn_Exchange;
		public Button Btn_Unload;

		/// <summary>
		/// Root of the detail UI, found or created in ShowMartial; MartialStatePanel looks up its
		/// children by path under it, so ShowMartial has to run before it.
		/// </summary>
		private GameObject go;
		
		//选中装备|卸载武学
		private int chooseBringSkill;
		//武学点
		private int pointNum;
		//武学点恢复时间
		private int recoverTime;
		//武学点数量上限
		private int maxPoint;
		//武学点恢复时间
		private int skill_point_recover_time;
		//未装备武学列表
		private List<int> noEquipSkillsList;

		/// <summary>
		/// Stays null until SetSkillPoint creates it, and Update does nothing while it is null.
		/// </summary>
		private Timer TimerSpan;

		// 显示武技界面
		public void ShowMartial(Transform parent){
			// An existing child named MartialDetail is reused; otherwise the prefab is created
			// under parent.
			if (parent.FindChild ("MartialDetail") == null) {
				go = DisplayUtils.CreateUiToParent("GUI/Martial/martialDetail",parent);
			} else {
				go = parent.FindChild ("MartialDetail").gameObject;
			}

			// Listeners are cleared first so that repeated ShowMartial calls do not stack
			// handlers, which would run the swap several times per click.
			Btn_Exchange.onClick.RemoveAllListeners ();
			Btn_Exchange.onClick.AddListener (() => {
				// The exchange acts on the selected slot and passes that slot's skill to the grid;
				// an empty slot passes null, which hides the unload button.
				GameObject currentMartial = BringSkillList.transform.GetChild (chooseBringSkill).gameObject;
				SkillVO skillInfo = currentMartial.GetComponent<MartialItem>().SkillInfo;
				SetMartialList(chooseBringSkill,skillInfo);
			});

			Btn_Unload.onClick.RemoveAllListeners ();
			Btn_Unload.onClick.AddListener (UnloadSkill);

			// noEquipSkillsList is set only when this response arrives, and SetMartialList,
			// UnloadSkill and LoadSkill all read it afterwards.
			HTTP.JsonAct ("?act=Skill.getSkills", null, (GameResponse ret)=>{
				//初始化未装备武学
				noEquipSkillsList = ret.data["skills"].GetType<int[]>().ToList();
			});
		}

		//设置武学
		public void SetSkill(){
			martialState.gameObject.SetActive (true);
			ChooseMartial.gameObject.SetActive (false);
			// Ids with no static entry are dropped, so later skills move into earlier slots: for
			// ids [101, 999, 205] with 999 unknown, slot 0 gets 101 and slot 1 gets 205.
			List<SkillVO> skills =  Singleton<UserModel>.Instance.Skills.Select(
					(skillId)=>{ return Singleton<StaticHttpData>.Instance.GetSkill(skillId);}).Where(
						(skill)=>{return skill != null;}).ToList();
			float spacing = BringSkillList.GetComponent<HorizontalLayoutGroup> ().spacing;
			// The width is 500 plus the four gaps between five items, so a spacing of 10 gives
			// 540; the scroll is then reset to the left edge.
			BringSkillList.GetComponent<RectTransform> ().sizeDelta = new Vector2 (500 + 4 * spacing, BringSkillList.GetComponent<RectTransform> ().sizeDelta.y);
			BringSkillList.transform.parent.GetComponent<ScrollRect> ().horizontalNormalizedPosition = 0;
			//武学栏装备5个武学
			DisplayUtils.DestoryAllChildren (BringSkillList.transform);
			// There are always five slots: state 1 holds a skill and state 0 is empty.
			for (int i = 0; i < 5; i++) {
				GameObject go = DisplayUtils.CreateUiToParent("GUI/Martial/MartialItem",BringSkillList.transform);
				if(i<skills.Count){
					go.GetComponent<MartialItem> ().SetMartialItem (this, i, 1, skills [i]);
				}else{
					go.GetComponent<MartialItem> ().SetMartialItem (this, i, 0, null);
				}
				// Slot 0 is selected and clicked so the panel shows its content as soon as it
				// opens.
				if(i == 0){
					chooseBringSkill = i;
					go.GetComponent<MartialItem> ().ClickSkill ();
				}
			}
		}

		//刷新选中条状态
		private void refreshSkill(){
			// Reapplies the slot's current SkillInfo as state 1; SetBuyOver uses this after it
			// swaps in the next level.
			GameObject currentMartial = BringSkillList.transform.GetChild (chooseBringSkill).gameObject;
			SkillVO skillInfo = currentMartial.GetComponent<MartialItem>().SkillInfo;
			currentMartial.GetComponent<MartialItem> ().SetMartialItem (this, chooseBringSkill, 1, skillInfo);
		}

		//设置武学点
		public void SetSkillPoint(int num,int numCt,int max_point,int recover){
			pointNum = num;
			maxPoint = max_point;
			skill_point_recover_time = recover;
			recoverTime = numCt;

			// Update drives this timer by calling exec each frame.
			TimerSpan = new Timer (1f, TimerCallBack,-1);
			// recoverTime is in seconds and is shown as mm:ss, so 125 displays as 02:05.
			TimeSpan span = new TimeSpan (0, 0, recoverTime);
			// When points are full, no countdown starts; at zero the text is red and at a partial
			// count it is white, and both of those states start the timer.
			if (pointNum == max_point) {//武学点满状态
				LastPointText.text = pointNum + "(点数已满)";
				LastPointText.color = Color.green;
			} else if (pointNum == 0) {//武学点0状态
				LastPointText.text = pointNum + " (" + span.Minutes.ToString ("00") + ":" + span.Seconds.ToString ("00") + ")";
				LastPointText.color = Color.red;
				TimerSpan.Start ();
			} else {//武学点中间状态
				LastPointText.text = pointNum + " (" + span.Minutes.ToString ("00") + ":" + span.Seconds.ToString ("00") + ")";
				LastPointText.color = Color.white;
				TimerSpan.Start ();
			}
		}

		// 武学点集时时倒计时功能
		public void TimerCallBack (Timer t){
			// Each callback removes one second, and reaching zero earns a point.
			recoverTime--;
			if (recoverTime <= 0) {
				// This point fills the pool: with maxPoint 5 and pointNum 4 the count becomes 5,
				// the timer stops and the controller's countdown is zeroed.
				if (pointNum >= maxPoint - 1) {
					t.Stop();
					pointNum++;
					MartialController.Instance.skill_point++;
					LastPointText.text = pointNum + "(点数已满)";
					LastPointText.color = Color.green;
					MartialController.Instance.skill_point_ct = 0;
					return;
				}
				// Leaving the zero state turns the red text back to white.
				if (pointNum == 0) {
					LastPointText.color = Color.white;
				}
				pointNum++;
				MartialController.Instance.skill_point++;
				// The countdown restarts at the full recovery time and is copied into the
				// controller, so both hold the same value.
				recoverTime = skill_point_recover_time;
				MartialController.Instance.skill_point_ct = skill_point_recover_time;
			}
			TimeSpan span = new TimeSpan (0, 0, recoverTime);
			LastPointText.text = pointNum + " (" + span.Minutes.ToString ("00") + ":" + span.Seconds.ToString ("00") + ")";
		}

		//显示武学状态
		public void MartialStatePanel(SkillVO ChooseSkillVo,int chooseSkill){
			martialState.SetActive (true);
			ChooseMartial.SetActive (false);
			ChooseMartial.transform.parent.FindChild ("Line").gameObject.SetActive (false);
			LockMartial.SetActive (false);	
			// When the selection moves, the choose marker on the previous slot is hidden.
			if (chooseBringSkill != chooseSkill) {
				BringSkillList.transform.GetChild (chooseBringSkill).FindChild ("choose").gameObject.SetActive(false);
				chooseBringSkill = chooseSkill;
			} 
			//升级金币
			Text martialUpBtnPriceText = go.transform.FindChild ("martialState/TopInfo/Price/PriceNum").GetComponent<Text>();
			// next_id 0 marks the top level, so the price shows 0; otherwise the cost comes from
			// the next level's levelup_gold and turns red when gold is short.
			if(ChooseSkillVo.next_id != 0){
				martialUpBtnPriceText.text = Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).levelup_gold.ToString ();
				if (Singleton<UserModel>.Instance.Gold < Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).levelup_gold) {
					martialUpBtnPriceText.color = Color.red;
				} else {
					martialUpBtnPriceText.color = Color.white;
				}
			}else{
				martialUpBtnPriceText.text = "0";
			}

			//武学名称
			bool isLock = ChooseSkillVo.unlock > Singleton<UserModel>.Instance.Level;
			Text martialNameText = go.transform.FindChild ("martialState/TopInfo/martialName").GetComponent<Text> ();
			martialNameText.text = ChooseSkillVo.name;
			// skillQuality is indexed by the skill's quality value.
			martialNameText.color = MartialController.skillQuality [ChooseSkillVo.quality];
			if (isLock) {
				martialNameText.text += "<color=#E41401>（未解锁）</color>";
			} 
			//技能说明
			Text martialDetailText = go.transform.FindChild ("martialState/detailText").GetComponent<Text> ();
			string strDetail = string.Empty ;
			if (isLock) {
				strDetail += "<color=#7E7E7E>技能说明:" + ChooseSkillVo.desc + "</color>\n";
			}
			else if (!isLock) {
				strDetail += "技能说明:" + ChooseSkillVo.desc + "\n";
				if (ChooseSkillVo.next_id != 0) {
					strDetail += "下级效果:" + Singleton<StaticHttpData>.Instance.GetSkill (ChooseSkillVo.next_id).desc + "\n";
				} else {
					strDetail += "下级效果:" +"<color=red>已满级</color>\n";
				}
			}
			string enough;
			Button.ButtonClickedEvent click;
			if(!isLock){
				// The level line is red at the top level or when the next level's unlock is above
				// the user's level; otherwise it is lime.
				if (ChooseSkillVo.next_id == 0 || Singleton<StaticHttpData>.Instance.GetSkill (ChooseSkillVo.next_id).unlock > Singleton<UserModel>.Instance.Level) {
					enough = "red";
				} else {
					enough = "lime";
				}
				if (ChooseSkillVo.next_id != 0) {
					strDetail +="需要等级:" +"<color=" + enough + ">"+ Singleton<StaticHttpData>.Instance.GetSkill (ChooseSkillVo.next_id).unlock + "级</color>\n";
				}
				else{
					strDetail +="需要等级:" +"<color=red>已满级</color>\n";
				}

				// The point cost is the current skill's levelup_misc, compared with the points
				// shown locally.
				if (ChooseSkillVo.levelup_misc > pointNum) {
					enough = "red";
				} else {
					enough = "lime";
				}
				if (ChooseSkillVo.next_id != 0) {
					strDetail += "消耗技能点:" + "<color=" + enough + ">" + ChooseSkillVo.levelup_misc + "</color>";
				} 
			}else{
				strDetail +="解锁等级:" +"<color=#E41401>"+ ChooseSkillVo.unlock + "级</color>\n";
			}
			martialDetailText.text = strDetail;
			// Assigning a new ButtonClickedEvent replaces onClick outright, which drops handlers
			// left from earlier selections.
			if (ChooseSkillVo.next_id != 0) {
				click = new Button.ButtonClickedEvent ();
				click.AddListener (() => {
					SkillLevelUp ();
				});
				go.transform.FindChild ("martialState/martialUpBtn").GetComponent<Button> ().onClick = click;
				go.transform.FindChild ("martialState/martialUpBtn").GetComponent<Button> ().interactable = true;
			} else {
				go.transform.FindChild ("martialState/martialUpBtn").GetComponent<Button> ().interactable = false;
			}
		}
			
		//设置未装备武学栏
		public void SetMartialList(int chooseSkill,SkillVO skillInfo){
			martialState.gameObject.SetActive (false);
			ChooseMartial.gameObject.SetActive (true);
			ChooseMartial.transform.parent.FindChild ("Line").gameObject.SetActive (true);
			if (chooseBringSkill != chooseSkill) {
				BringSkillList.transform.GetChild (chooseBringSkill).FindChild ("choose").gameObject.SetActive(false);
				chooseBringSkill = chooseSkill;
			}
			// Unload is offered only when the selected slot holds a skill.
			if (skillInfo != null) {
				Btn_Unload.gameObject.SetActive (true);
			} else {
				Btn_Unload.gameObject.SetActive (false);
			}
			DisplayUtils.DestoryAllChildren (NoEquipSkillGrid.transform);
			// Each unequipped id that has static data becomes a state-2 item in the grid.
			for (int i = 0; i < noEquipSkillsList.Count; i++) {
				SkillVO skillCell = Singleton<StaticHttpData> .Instance.GetSkill(noEquipSkillsList[i]);
				if (skillCell == null) {
					continue;
				}
				GameObject go = DisplayUtils.CreateUiToParent ("GUI/Martial/MartialItem", NoEquipSkillGrid.transform);
				go.GetComponent<MartialItem> ().SetMartialItem (this, 0, 2, skillCell);
			}
		}

		//卸载武学
		private void UnloadSkill(){
			// On success the slot's skill id goes back to the unequipped list, and SetSkill then
			// rebuilds every slot, which resets the selection to slot 0.
			WWWForm f = new WWWForm ();
			f.AddField ("index", chooseBringSkill);
			HTTP.JsonAct ("?act=Skill.unloadSkill", f, (GameResponse ret)=>{
				GameObject currentMartial = BringSkillList.transform.GetChild (chooseBringSkill).gameObject;
				noEquipSkillsList.Add (currentMartial.GetComponent<MartialItem>().SkillInfo.id);
				currentMartial.GetComponent<MartialItem> ().SetMartialItem (this, chooseBringSkill, 0, null);
				SetSkill();
			});
		}

		//装备武学
		public void LoadSkill(int skillID){
			WWWForm f = new WWWForm ();
			f.AddField ("index", chooseBringSkill);
			f.AddField ("skillId", skillID);
			// The skill that was in the slot returns to the unequipped list, the new one is shown,
			// and its id is removed from the list (Remove takes its first occurrence).
			HTTP.JsonAct ("?act=Skill.mountSkill", f, (GameResponse ret)=>{
				GameObject currentMartial = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
				if(currentMartial.GetComponent<MartialItem>().SkillInfo != null){
					noEquipSkillsList.Add (currentMartial.GetComponent<MartialItem>().SkillInfo.id);
				}
				SkillVO loadSkillInfo = Singleton<StaticHttpData>.Instance.GetSkill(skillID);
				currentMartial.GetComponent<MartialItem> ().SetMartialItem (this, chooseBringSkill, 1, loadSkillInfo);
				MartialStatePanel(loadSkillInfo,chooseBringSkill);
				noEquipSkillsList.Remove (skillID);	
			});
		}

		//武学升级
		private void SkillLevelUp(){
			// Level-up runs only while NewHand is 17 or less; the checks then go gold, points and
			// level, and each failed check plays the error sound and stops.
			if(Singleton<UserModel>.Instance.NewHand > 17){
				return;
			}
			if (MartialController.Instance.isShowEffect) {
				MartialController.Instance.DestoryEffect ();
			}
			AudioManager.Instance.PlayClick ();
			// The current skill comes from the selected slot and the target level from its
			// next_id.
			SkillVO chooseSkill = BringSkillList.transform.GetChild (chooseBringSkill).GetComponent<MartialItem> ().SkillInfo;
			SkillVO nextSkillVO = Singleton<StaticHttpData>.Instance.GetSkill (chooseSkill.next_id);
			if (nextSkillVO.levelup_gold > Singleton<UserModel>.Instance.Gold) { // 升级需要的金币
				AudioManager.Instance.PlayError ();
				DialogSystem.Instance.ShowConfirmDialog ("主宰没钱不好办事啊！");
				return;
			} 

			if(chooseSkill.levelup_misc > pointNum){
				AudioManager.Instance.PlayError ();
				// num is the shortfall and the dialog gets num*20 and num: needing 3 points with 1
				// held gives num 2 and 40.
				int num = chooseSkill.levelup_misc - pointNum;
				DialogSystem.Instance.ShowAffirmDialog (Singleton<LanguageSystem>.Instance.getReplaceTxt ("martial", "buy point", num*20 ,num) ,
				                               	Singleton<LanguageSystem>.Instance.getText ("dialog", "tip title"),()=>{
					BuySkillPoint (chooseSkill);
				},null,false);
				return;
			}
					
			if (nextSkillVO.unlock > Singleton<UserModel>.Instance.Level) {
				AudioManager.Instance.PlayError ();
				// The message appears only when NewHand is 0.
				if (Singleton<UserModel>.Instance.NewHand == 0) {
					Singleton<TopMsgController>.Instance.showMsg ("等级不够");
				}
				return;
			}

			WWWForm f = new WWWForm ();
			f.AddField ("skillId", chooseSkill.id);
			// After the server confirms, the level-up effect plays and SetBuyOver runs from its
			// callback.
			HTTP.JsonAct ("?act=Skill.levelUp", f, (GameResponse ret) => {
				MartialController.Instance.CreateEffect("VFX/u_lvup",MartialController.Instance.View.gameObject,()=>{
					SetBuyOver(chooseSkill);}
				);
			});
		}

		/// <summary>
		/// Moves the selected slot to the next level, redraws and reclicks it to refresh the detail
		/// panel, rechecks the new icons on every slot, and advances the guide when NewHand is
		/// between 1 and 17.
		/// </summary>
		private void SetBuyOver(SkillVO chooseSkill){
			SkillVO nextSkillVO = Singleton<StaticHttpData>.Instance.GetSkill (chooseSkill.next_id);
			BringSkillList.transform.GetChild (chooseBringSkill).GetComponent<MartialItem> ().SkillInfo = nextSkillVO;
			refreshSkill ();
			BringSkillList.transform.GetChild (chooseBringSkill).GetComponent<MartialItem> ().ClickSkill ();
			for (int i = 0; i < BringSkillList.transform.childCount; i++) {
				BringSkillList.transform.GetChild (i).GetComponent<MartialItem> ().CheckNewIcon ();
			}
			if (Singleton<UserModel>.Instance.NewHand > 0 && Singleton<UserModel>.Instance.NewHand < 18) {
				NewHandsController.Instance.ClickBG (string.Empty);
			}
		}

		//武学点购买
		private void BuySkillPoint(SkillVO currentSkill){
			WWWForm f = new WWWForm ();
			f.AddField ("skillId", currentSkill.id);
			// After the purchase this goes straight to SetBuyOver, moving the slot to the next
			// level without the effect.
			HTTP.JsonAct ("?act=User.buySpoints",f , (GameResponse ret) => {
				SetBuyOver(currentSkill);
			});
		}

		/// <summary>
		/// Loads the label sprites for the exchange and unload buttons from paths that
		/// ResourceManager resolves.
		/// </summary>
		void Awake(){
			string path = ResourceManager.GetPath (false, true, "Martial/zi-qiehuan");
			Btn_Exchange.transform.FindChild ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
			path = ResourceManager.GetPath (false, true, "Forge/zi_xiexia");
			Btn_Unload.transform.FindChild ("name").GetComponent<Image>().sprite = Resources.Load<Sprite> (path);

		}

		void Update () {
			if (TimerSpan == null)
				return;
			// The timer receives Time.time, the seconds since startup, on every frame.
			float dt = Time.time;
			TimerSpan.exec (dt);
		}
	}
}
