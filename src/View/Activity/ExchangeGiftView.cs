/*
 * Takes a gift code typed as groups of four characters separated by dashes and redeems it with the
 * server. Init hooks up ValueChange, which inserts or strips dashes as the text changes, and
 * GetGift. GetGift refuses when the bag is full and otherwise posts the text as the cdkey. The
 * reply's items are shown in a dialog and added to the local package.
 */
using UnityEngine;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using System.Linq;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Activity
{
    public class ExchangeGiftView : MonoBehaviour
    {
        public InputField _Input;
        public Button getGiftBtn;
        /// <summary>
        /// Text length seen on the previous change, used to tell typing from deleting.
        /// </summary>
        private int Length;

        public void Init()
        {
            _Input.onValueChange.RemoveAllListeners();
            _Input.onValueChange.AddListener(ValueChange);
            getGiftBtn.onClick.RemoveAllListeners();
            getGiftBtn.onClick.AddListener(GetGift);
        }

        public void ValueChange(string value)
        {
            // A dash typed where a group should start (lengths 1, 6, 11 and so on) is dropped,
            // e.g. 'abcd--' becomes 'abcd-'.
            if((value.Length-1)%5==0&&value[value.Length-1]=='-')
            {
                string text = value.Substring(0, value.Length - 1);
                _Input.text = text;
                return;
            }
            //自动添加‘-’
            if (value.Length % 4 == value.Length / 4 - 1  && Length<value.Length&&value.Length<_Input.characterLimit) {
                _Input.text = value + "-";
                _Input.MoveTextEnd(false);
            }
            // A fifth character with no dash before it (lengths 5, 10 and so on) gets a dash
            // inserted ahead of it, e.g. 'abcde' becomes 'abcd-e'.
            if (value.Length % 5==0&&value.Length > 4 && value[value.Length - 1]!='-') {
                _Input.text = value.Insert(value.Length-1,"-");
                _Input.MoveTextEnd(false);
            }
            Length = value.Length;
        }

        private void GetGift()
        {
            // Checked before any request, so a full bag never sends the code.
            if(Singleton<PackageModel>.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("common", "bag full"));
                return;
            }
            string str_ = _Input.text;
            WWWForm form = new WWWForm();
            form.AddField("cdkey", str_);
            HTTP.JsonAct("?act=User.cdkey", form, (ret) =>
            {
                List<PackageInfoVO> _items = ret.data["items"].GetType<PackageInfoVO[]>().ToList();
                //拿数据
                DialogSystem.Instance.ShowGetItemDialog(ret.data, "领取成功", "恭喜你获得了：");
                // Items are added from the reply's items array, while the dialog receives the
                // whole reply data.
                Singleton<PackageModel>.Instance.AddPackageItems(_items.ToArray());
            });
        }

        void Awake()
        {
            _Input.transform.FindChild("Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "getChangeText");
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            transform.Find("GetGiftBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}
