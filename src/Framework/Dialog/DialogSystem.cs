/*
 * Keeps a stack of open dialogs on the tagged DialogLayer. Each dialog gets its own full-screen,
 * half-black mask object that blocks clicks to the UI below and closes the dialog on click when
 * isClickMaskClose is set. Show attaches the mask and dialog to the layer and moves the dialog to
 * the top of the stack. Close removes both and disposes the dialog, and Clear closes all dialogs.
 * Each ShowX method below creates its dialog through Open, which shows it before the method passes
 * its arguments to Init or a similar setup call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Config;
using Object = UnityEngine.Object;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.View.CombatUI;
using Galletor.Hunter.Model.VO.User;
using LitJson;
using Galletor.Hunter.View.Forge;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.View.Martial;
using Galletor.Hunter.View.LvUpView;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Mail;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.View.Props;
using Galletor.Hunter.View.Shop;
using Galletor.Hunter.Controller.WeaponList;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// 弹框系统：弹框放在弹框层（DialogLayer），后开的在上；每个弹框下有一层遮罩（Mask），
    /// 弹框的 isClickMaskClose 为真时点遮罩即关闭。各弹框的 Show... 方法在后面
    /// </summary>
    public class DialogSystem
    {
        private static readonly DialogSystem mInstance = new DialogSystem();

        /// <summary>
        /// Ordered bottom to top; the last entry is the current dialog.
        /// </summary>
        private readonly List<DialogBase> mDialogs = new List<DialogBase>();
        /// <summary>
        /// One mask per dialog, keyed by the dialog so Close can destroy the right one.
        /// </summary>
        private readonly Dictionary<DialogBase, GameObject> mMasks = new Dictionary<DialogBase, GameObject>();

        public static DialogSystem Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 当前（最上层）弹框
        /// </summary>
        public DialogBase CurDialog
        {
            get
            {
                // Destroyed or disposed dialogs are dropped first, so a dialog closed outside
                // Close is never returned.
                mDialogs.RemoveAll(dialog => dialog == null || dialog.IsDisposed);
                return mDialogs.Count == 0 ? null : mDialogs[mDialogs.Count - 1];
            }
        }

        /// <summary>
        /// 显示一个已创建的弹框
        /// </summary>
        public void Show(DialogBase dialog)
        {
            if (dialog == null)
            {
                return;
            }

            GameObject layer = GameObject.FindWithTag(LayerTagNames.DialogLayer);
            // A dialog shown again keeps its existing mask, and no mask is made when the layer is
            // missing.
            if (layer != null && !mMasks.ContainsKey(dialog))
            {
                GameObject mask = new GameObject("Mask", typeof(RectTransform));
                RectTransform maskRect = (RectTransform)mask.transform;
                // Full anchors with zero offsets stretch the mask over the whole layer.
                maskRect.SetParent(layer.transform, false);
                maskRect.anchorMin = Vector2.zero;
                maskRect.anchorMax = Vector2.one;
                maskRect.offsetMin = Vector2.zero;
                maskRect.offsetMax = Vector2.zero;
                mask.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
                // The flag is read at click time, so it can still be changed after the dialog
                // opens.
                mask.AddComponent<Button>().onClick.AddListener(() =>
                {
                    if (dialog.isClickMaskClose)
                    {
                        dialog.close();
                    }
                });
                mMasks[dialog] = mask;
            }
            if (layer != null)
            {
                // Removes the suffix Unity adds to the names of instantiated objects.
                dialog.name = dialog.name.Replace("(Clone)", string.Empty);
                // A dialog coming from another parent is added after its mask, so it draws above
                // that mask.
                dialog.CachedTransform.SetParent(layer.transform);
                dialog.CachedTransform.localPosition = Vector3.zero;
                dialog.CachedTransform.localScale = Vector3.one;
            }

            // Removing first means a dialog shown again moves to the top instead of being listed
            // twice.
            mDialogs.Remove(dialog);
            mDialogs.Add(dialog);
            dialog.Show();
        }

        /// <summary>
        /// 关闭弹框
        /// </summary>
        public void Close(DialogBase dialog)
        {
            if (dialog == null)
            {
                return;
            }

            // A dialog that is in neither the stack nor the mask map is still disposed.
            mDialogs.Remove(dialog);
            GameObject mask;
            if (mMasks.TryGetValue(dialog, out mask))
            {
                mMasks.Remove(dialog);
                Object.Destroy(mask);
            }
            dialog.Dispose();
        }

        /// <summary>
        /// 关闭所有弹框
        /// </summary>
        public void Clear()
        {
            // Iterates a copy, because Close removes entries from mDialogs.
            foreach (var dialog in mDialogs.ToArray())
            {
                Close(dialog);
            }
            mDialogs.Clear();
        }

        /// <summary>
        /// 按弹框类的 [RequirePrefab] 创建并显示
        /// </summary>
        private T Open<T>() where T : DialogBase
        {
            // The dialog is already shown and on top when this returns, so callers set it up while
            // it is visible.
            T dialog = MonoView.Create<T>().View;
            Show(dialog);
            return dialog;
        }

        // AbattoirBattleDlg (View/Adventure/AbattoirBattleDialog.cs)
        public void ShowAbattoirBattleDlg(global::Galletor.Hunter.Combat.Data.UnitInfo[] unitData, AbattoirMatchDialog.MathDlgType type, Action callback)
        {
            // Unit data, match type and callback go to Init unchanged.
            var dialog = Open<AbattoirBattleDlg>();
            dialog.Init(unitData, type, callback);
        }

        // AbattoirInviteDialog (View/Dialog/AbattoirInviteDialog.cs)
        public void ShowAbattoirInviteDlg(int teamId, string content)
        {
            // Team id and message text go to Init.
            var dialog = Open<AbattoirInviteDialog>();
            dialog.Init(teamId, content);
        }

        // AbattoirMatchDialog (View/Dialog/AbattoirMatchDialog.cs)
        public void ShowAbattoirMatchDlg(AbattoirMatchDialog.MathDlgType type)
        {
            // Only the match type is passed to Init.
            var dialog = Open<AbattoirMatchDialog>();
            dialog.Init(type);
        }

        // AbattoirRankDlg (View/Adventure/AbattoirRankDlg.cs)
        public void ShowAbattoirRankDlg(AbattoirMemberVO userInfo)
        {
            // Set up with one ranked member's data.
            var dialog = Open<AbattoirRankDlg>();
            dialog.Init(userInfo);
        }

        // AffirmDialog (View/Dialog/AffirmDialog.cs)
        public void ShowAffirmDialog(string content, string topname, Action okFunc, Action cancelFunc = null, bool CancelToUse = false)
        {
            // The cancel handler is optional, and CancelToUse is passed as given (default false).
            var dialog = Open<AffirmDialog>();
            dialog.init(content, topname, okFunc, cancelFunc, CancelToUse);
        }

        // ArtifactAdvanceDialog (View/Attribute/ArtifactAdvanceDialog.cs)
        public void ShowArtifactAdvanceDialog(int artifactId)
        {
            // Set up for a single artifact id.
            var dialog = Open<ArtifactAdvanceDialog>();
            dialog.Init(artifactId);
        }

        // AttrBuyItemView (View/Attribute/AttrBuyItemView.cs)
        public void ShowAttrBuyItemDialog(int itemId, int defaultValue, Action callback = null)
        {
            // Takes an item id and a default amount; the callback may be null.
            var dialog = Open<AttrBuyItemView>();
            dialog.Init(itemId, defaultValue, callback);
        }

        // AttriAdditionDialog (View/Attribute/AttriAdditionDialog.cs)
        public void ShowAttrAdditionDialog(int type, int level1, int level2)
        {
            // A type and two levels go to Init unchanged.
            var dialog = Open<AttriAdditionDialog>();
            dialog.Init(type, level1, level2);
        }

        // BattleFailDialog (View/CombatUI/BattleFailDialog.cs)
        public void ShowBattleFailDialog()
        {
            // Takes no arguments; Init runs after the dialog is already on top.
            var dialog = Open<BattleFailDialog>();
            dialog.Init();
        }

        // BossListDialog (View/CombatUI/BossListDialog.cs)
        public void ShowBossList()
        {
            // Opens the boss list and initializes it with no arguments.
            var dialog = Open<BossListDialog>();
            dialog.Init();
        }

        // CombatExpDialog (View/CombatUI/CombatExpDialog.cs)
        public void ShowCombatExpDialog()
        {
            // Opens the combat experience dialog with no arguments.
            var dialog = Open<CombatExpDialog>();
            dialog.Init();
        }

        // CombatJumpDialog (View/CombatUI/CombatJumpDialog.cs)
        public void CombatJumpDialog(string name, Action callback)
        {
            // The name and callback go to Init; this method's name lacks the Show prefix the
            // others use.
            var dialog = Open<CombatJumpDialog>();
            dialog.Init(name, callback);
        }

        // ConfirmDialog (View/Dialog/ConfirmDialog.cs)
        public void ShowConfirmDialog(string content, Action okFunc = null, Action cancelFunc = null)
        {
            // Both handlers default to null, so a call with only text gives a plain notice.
            var dialog = Open<ConfirmDialog>();
            dialog.init(content, okFunc, cancelFunc);
        }

        // FormTeamDialog (View/CombatUI/FormTeamDialog.cs)
        public void ShowTeamList(JsonData teamInfo, string expInfo)
        {
            // Team data arrives as raw JsonData along with an experience text.
            var dialog = Open<FormTeamDialog>();
            dialog.Init(teamInfo, expInfo);
        }

        // GameSettingDialog (View/Dialog/SettingDialog.cs)
        public void ShowSettingDialog()
        {
            // The settings dialog takes no arguments.
            var dialog = Open<GameSettingDialog>();
            dialog.Init();
        }

        // GemListView (View/Forge/GemListView.cs)
        public void ShowGemListDialog(ItemVO current, bool hasSkillGem, Action<PackageInfoVO> callback, bool compose = false)
        {
            // compose defaults to false; the callback receives the chosen package item.
            var dialog = Open<GemListView>();
            dialog.Init(current, hasSkillGem, callback, compose);
        }

        // GetItemDialog (View/Dialog/GetItemDialog.cs)
        public void ShowGetItemDialog(JsonData award, string topText, string showText, Action callback = null, bool isGetItem = false)
        {
            // isGetItem selects InitGetItem instead of Init; both receive the same award data,
            // texts and callback.
            var dialog = Open<GetItemDialog>();
            if (isGetItem) dialog.InitGetItem(award, topText, showText, callback);
            else dialog.Init(award, topText, showText, callback);
        }

        // GetTitleDialog (View/Attribute/GetTitleDialog.cs)
        public void ShowGetTitleDialog(int[] titleId)
        {
            // Receives an array of title ids.
            var dialog = Open<GetTitleDialog>();
            dialog.Init(titleId);
        }

        // GiftInfoDialog (View/HUD/GiftInfoDialog.cs)
        public void QuickGiftDialog(Action callback)
        {
            // Only a callback is passed.
            var dialog = Open<GiftInfoDialog>();
            dialog.Init(callback);
        }

        // GodSacrificeDialog (View/Martial/GodSacrificeDialog.cs)
        public void ShowGodSacrificeDialog(int sacriId, int exp, Action<GodSacrificeVO, int> callback)
        {
            // The callback receives a GodSacrificeVO and an int from the dialog.
            var dialog = Open<GodSacrificeDialog>();
            dialog.Init(sacriId, exp, callback);
        }

        // InputDialog (View/Dialog/InputDialog.cs)
        public void ShowInputDialog(string content, string topname, int limitNum, Action<string> okFunc, Action cancelFunc = null)
        {
            // limitNum and both handlers go to init; the ok handler receives the entered string.
            var dialog = Open<InputDialog>();
            dialog.init(content, topname, limitNum, okFunc, cancelFunc);
        }

        // LogScrollDialog (View/Dialog/LogScrollDialog.cs)
        public void ShowLogScrollDialog(string showInfo, string topName, Action callback = null)
        {
            // The text, title and optional callback go to Init.
            var dialog = Open<LogScrollDialog>();
            dialog.Init(showInfo, topName, callback);
        }

        // LoginAddDialog (View/Dialog/LoginAddDialog.cs)
        public void ShowLoginAddDialog(LoginAwardVO loginInfo, Action callback)
        {
            // Login award data and a callback go to Init.
            var dialog = Open<LoginAddDialog>();
            dialog.Init(loginInfo, callback);
        }

        // LvUpDialog (View/LvUpView/LvUpDialog.cs)
        public void ShowLVUpDilog(int level, UnlockSystemVO function, Action callback)
        {
            // Uses LvUpDialog with a level and the function it unlocks.
            var dialog = Open<LvUpDialog>();
            dialog.Init(level, function, callback);
        }

        public void ShowLVSkillDilog(int level, SkillVO skill, Action callback = null)
        {
            // Uses the same LvUpDialog, but through InitSkill, with a skill instead of a function.
            var dialog = Open<LvUpDialog>();
            dialog.InitSkill(level, skill, callback);
        }

        // MailDetailDialog (View/Mail/MailDetailDialog.cs)
        public void ShowMailDetailDialog(MailVo info)
        {
            // Initialized with one mail.
            var dialog = Open<MailDetailDialog>();
            dialog.Init(info);
        }

        // ManorDetailDialog (View/Dialog/ManorDetailDialog.cs)
        public void ShowManorDetailDlg(JsonData manorInfo, SocietyManorVO SMInfo, List<JsonData> RankList)
        {
            // Takes manor data as JsonData plus a society manor record and a list of JsonData
            // ranks.
            var dialog = Open<ManorDetailDialog>();
            dialog.Init(manorInfo, SMInfo, RankList);
        }

        // ManorScoreDlg (View/Society/ManorScoreDlg.cs)
        public void ShowManorScoreDetail(int sid, int sociatyId, string societyName, int maxteam)
        {
            // Ids, society name and maximum team count go to Init unchanged.
            var dialog = Open<ManorScoreDlg>();
            dialog.Init(sid, sociatyId, societyName, maxteam);
        }

        // MemberBtnListDialog (View/Dialog/MemberBtnListDialog.cs)
        public void ShowSocietyMemberBtnList(Vector3 pos, bool[] canUse, Action<MemberBtnListDialog.ButtonName> callBack, bool[] showBtns = null)
        {
            // The position places the button list; canUse and the optional showBtns are bool
            // arrays passed as given.
            var dialog = Open<MemberBtnListDialog>();
            dialog.Init(pos, canUse, callBack, showBtns);
        }

        // MonthCardDialog (View/Dialog/MonthCardDialog.cs)
        public void ShowBuyMonthCardDialog(Action callback)
        {
            // Only a callback is passed.
            var dialog = Open<MonthCardDialog>();
            dialog.Init(callback);
        }

        // NoticeViewDialog (UI/Notice/NoticeViewDialog.cs)
        public void ShowNoticeDialog()
        {
            // Opened and initialized in one expression; no reference to the dialog is kept.
            Open<NoticeViewDialog>().Init();
        }

        // OpeningDialog (View/Dialog/OpeningDialog.cs)
        public void ShowOpeningDialog(Action callback)
        {
            // The same one-expression form, with a callback.
            Open<OpeningDialog>().Init(callback);
        }

        // PropsView (View/Props/PropsView.cs)
        public void ShowItemTipsDialog(PackageInfoVO item, Action<GameObject> onclick = null, PropsController.PropsButton button = PropsController.PropsButton.NullBtn, bool[] BtnCanUse = null, int extraNum = 0, string icon = null)
        {
            // Init sets the item, then SetButton picks the button set. The default NullBtn shows
            // no buttons, and the other arguments default to null or 0.
            var dialog = Open<PropsView>();
            dialog.Init(item); dialog.SetButton(onclick, button, BtnCanUse, extraNum, icon);
        }

        // QuickFightDlg (View/CombatUI/QuickFightDlg.cs)
        public void ShowQuickFightDlg(Action callback)
        {
            // Only a callback is passed.
            var dialog = Open<QuickFightDlg>();
            dialog.Init(callback);
        }

        // RankActiveDialog (View/Dialog/RankActiveDialog.cs)
        public void ShowRankActiviDlg()
        {
            // Takes no arguments.
            var dialog = Open<RankActiveDialog>();
            dialog.Init();
        }

        // RechargeDialog (View/Dialog/RechargeDialog.cs)
        public void ShowFirstRechargeDialog()
        {
            // Takes no arguments.
            var dialog = Open<RechargeDialog>();
            dialog.Init();
        }

        // RedPackctDialog (View/Dialog/RedPackctDialog.cs)
        public void ShowRedBagDialog()
        {
            // Takes no arguments.
            var dialog = Open<RedPackctDialog>();
            dialog.Init();
        }

        // SearchUserDlg (View/Dialog/SearchUserDialog.cs)
        public void ShowSearchFriendDialog(Action closeCallBack)
        {
            // The callback is handed to Init as closeCallBack.
            var dialog = Open<SearchUserDlg>();
            dialog.Init(closeCallBack);
        }

        // SenceCopyEndDlg (View/Adventure/SenceCopyEndDlg.cs)
        public void ShowSenceCopyEndDlg(string mapName, int exp, int gold)
        {
            // Map name, experience and gold go to Init.
            var dialog = Open<SenceCopyEndDlg>();
            dialog.Init(mapName, exp, gold);
        }

        // ShopBuyItemDlg (View/Shop/ShopBuyItem.cs)
        public void ShowShopBuyItemDialog(int itemId, int defaultValue, Action callback)
        {
            // Takes an item id, a default amount and a callback that is not optional.
            var dialog = Open<ShopBuyItemDlg>();
            dialog.Init(itemId, defaultValue, callback);
        }

        // SignDialog (View/Dialog/SignDialog.cs)
        public void ShowSocietySignDlg(Action callback)
        {
            // Only a callback is passed.
            var dialog = Open<SignDialog>();
            dialog.Init(callback);
        }

        // SocietyDialog (View/Dialog/SocietyDialog.cs)
        public void ShowSocietyApplyList(UserVO[] list, bool isApplyOpen, Action recruit, Action<long, string> agree, Action<long> reject)
        {
            // Takes the applicant list, the open-application flag and three handlers; agree
            // receives an id and a string, reject an id.
            var dialog = Open<SocietyDialog>();
            dialog.Init(list, isApplyOpen, recruit, agree, reject);
        }

        // SocietyListDlg (View/Dialog/SocietyListDlg.cs)
        public void ShowSocietyListDlg()
        {
            // Takes no arguments.
            var dialog = Open<SocietyListDlg>();
            dialog.Init();
        }

        // SocietyLvUpDlg (View/Dialog/SocietyLvUpDlg.cs)
        public void SocietyLvUpDialog(SocietyVO societyInfo)
        {
            // Initialized with one society record.
            var dialog = Open<SocietyLvUpDlg>();
            dialog.Init(societyInfo);
        }

        // SocietyOfficeDialog (View/Dialog/SocietyOfficeDialog.cs)
        public void ShowSocietyOffice(string name, string before, string after, Action callback)
        {
            // Set up through SetSocietyOfficeDlg rather than Init.
            var dialog = Open<SocietyOfficeDialog>();
            dialog.SetSocietyOfficeDlg(name, before, after, callback);
        }

        // TipsDialog (View/Dialog/TipsDialog.cs)
        public void ShowTipsDialog(string showText, int width = 500, Action callback = null)
        {
            // width defaults to 500.
            var dialog = Open<TipsDialog>();
            dialog.Init(showText, width, callback);
        }

        // TitleDialogView (View/Attribute/TitleDialogView.cs)
        public void ShowTitleDialog(Action<int> callback)
        {
            // The callback receives an int from the dialog.
            var dialog = Open<TitleDialogView>();
            dialog.Init(callback);
        }

        // TreasureAwardDialog (View/Shop/TreasureAwardDialog.cs)
        public void ShowChestAward(PackageInfoVO[] awards)
        {
            // Takes an array of award items.
            var dialog = Open<TreasureAwardDialog>();
            dialog.Init(awards);
        }

        // VIPLvUpdialog (View/Dialog/VIPLvUpdialog.cs)
        public void ShowVIPLvUpdialog(int lv)
        {
            // Takes a single level.
            var dialog = Open<VIPLvUpdialog>();
            dialog.Init(lv);
        }

        // VipDialogView (View/Dialog/VipDialogView.cs)
        public void ShowVipDialog()
        {
            // Takes no arguments.
            var dialog = Open<VipDialogView>();
            dialog.Init();
        }

        // VipDropDlg (View/Adventure/VipDropDlg.cs)
        public void ShowVipDropDlg(string items)
        {
            // The items arrive as a single string.
            var dialog = Open<VipDropDlg>();
            dialog.Init(items);
        }

        // WeaponListView (Controller/WeaponList/WeaponListView.cs)
        public void ShowAllWeaponList(AttrUserInfoVO user, Action<EquipmentPart, PackageInfoVO> onChoose)
        {
            // One WeaponListView type serves four lists. This one takes user data, and onChoose
            // receives the equipment part along with the item.
            var dialog = Open<WeaponListView>();
            dialog.InitAllWeaponList(user, onChoose);
        }

        public void ShowAttrWeaponList(PackageInfoVO[] items, Action<PackageInfoVO> onChoose)
        {
            // Lists the given items; onChoose receives only the item.
            var dialog = Open<WeaponListView>();
            dialog.InitWeaponList(items, onChoose);
        }

        public void ShowAttrHasWeaponList(PackageInfoVO[] items, PackageInfoVO equipNow, Action<PackageInfoVO> onChoose)
        {
            // Like the previous method, but also passes the item currently equipped.
            var dialog = Open<WeaponListView>();
            dialog.InitHasWeaponList(items, equipNow, onChoose);
        }

        public void ShowBagWeaponList(List<PackageInfoVO> infos, Action<PackageInfoVO> onChoose)
        {
            // Takes a List instead of an array and sets it up through InitEquipInBagList.
            var dialog = Open<WeaponListView>();
            dialog.InitEquipInBagList(infos, onChoose);
        }

        // offLineFightDialog (View/CombatUI/offLineFightDialog.cs)
        public void ShowOffLineFight()
        {
            // Takes no arguments.
            var dialog = Open<offLineFightDialog>();
            dialog.Init();
        }
    }
}
