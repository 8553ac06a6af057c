/*
 * Runs the character-creation screen. Show loads the name table from the server before showing the
 * view with a random suggestion. The sex buttons set mSex, and create sends the trimmed name
 * together with mSex. On success, the returned user is stored in UserModel, the platform is told a
 * role was created, and the opening dialog leads into LoginController.StartGame.
 */
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.View.Login;

namespace Galletor.Hunter.Controller.Login
{
    /// <summary>
    /// 新玩家创建角色（昵称、性别）
    /// </summary>
    public class CreateNickController : BasicSceneController<CreateNickView>
    {
        private static readonly CreateNickController mInstance = new CreateNickController();

        /// <summary>
        /// Empty until Show's request returns, so GetRandomName yields an empty string before then.
        /// </summary>
        private NameVO[] mNames = new NameVO[0];
        private int mSex;

        public static CreateNickController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 取随机名字表后显示
        /// </summary>
        public override void Show()
        {
            WWWForm form = new WWWForm();
            form.AddField("dtype", "name");
            HTTP.JsonAct("?act=StaticData.getConf", form, ret =>
            {
                // The table is fetched on every Show, and the view appears only after the server
                // replies.
                mNames = ret.data["name"].GetType<NameVO[]>();
                base.Show();
                View.input_name.text = GetRandomName(mSex);
            });
        }

        /// <summary>
        /// 随机名字：同性别的名 + 任意的姓
        /// </summary>
        public string GetRandomName(int sex)
        {
            // Only sex 1 (the female button) picks first names whose sex field is 1. Both 0 and 2
            // pick those with 0, so male and barbarian share first names. The surname comes from
            // any entry in the whole table.
            NameVO[] firsts = System.Array.FindAll(mNames, n => n.sex == (sex == 1 ? 1 : 0));
            if (firsts.Length == 0)
            {
                // Also covers an unloaded or empty table; mNames is empty then, so the surname
                // lookup below never runs on it.
                return string.Empty;
            }
            // Unity's integer Random.Range excludes its upper bound; for example, with 5 matches
            // it returns 0 to 4.
            return firsts[Random.Range(0, firsts.Length)].first + mNames[Random.Range(0, mNames.Length)].last;
        }

        protected override void OnBind(CreateNickView view)
        {
            base.OnBind(view);
            // mSex keeps its value across Shows because the controller is one shared instance.
            view.sex_male.onClick.AddListener(() => mSex = 0);
            view.sex_female.onClick.AddListener(() => mSex = 1);
            view.sex_barbarian.onClick.AddListener(() => mSex = 2);
            view.RandomBtn.onClick.AddListener(() => View.input_name.text = GetRandomName(mSex));
            view.btn_create.onClick.AddListener(create);
        }

        private void create()
        {
            string name = View.input_name.text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                DialogSystem.Instance.ShowTipsDialog(LanguageSystem.Instance.getText("system", "nullid"));
                return;
            }

            WWWForm form = new WWWForm();
            form.AddField("name", name);
            form.AddField("sex", mSex);
            HTTP.JsonAct("?act=User.createNick", form, ret =>
            {
                Singleton<UserModel>.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
                MpassportController.Instance().SetGameStatus(GameStatusMode.CreateRoleSuccess, name, Singleton<UserModel>.Instance.Uid);
                Close();
                DialogSystem.Instance.ShowOpeningDialog(LoginController.Instance.StartGame); // 新玩家：开场剧情后进入游戏
            });
        }
    }
}
