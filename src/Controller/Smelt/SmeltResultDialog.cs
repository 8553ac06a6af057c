/*
 * Shows a short sequence of floating reward labels for a smelt. Init queues the items and shows
 * the smelt-value line first. Each label scales in over 0.2s, and that tween's completion triggers
 * the next label. So the labels chain one after another, and each one fades out three seconds
 * after it lands. Every item label also spawns an item icon that flies off through
 * TopMsgController.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using DG.Tweening;
using Galletor.Hunter.Model.Package;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.TopMsg;
namespace Galletor.Hunter.Controller.Smelt
{
	public class SmeltResultDialog : MonoBehaviour
	{
        /// <summary>
        /// Index of the next queued item to announce. It also sets that item's icon offset. It
        /// returns to 0 once the queue is used up.
        /// </summary>
        private int Num = 0;
        private List<PackageInfoVO> GetItem =new List<PackageInfoVO>();
		/// <summary>
		/// Indexed directly by ItemVO.quality, so only qualities 0 to 4 have a colour.
		/// </summary>
		private static Color[] qualityColors = new Color[]{
			Color.white,
			Color.green,
			Color.blue,
			Color.magenta,
			Color.Lerp(Color.red,Color.yellow,0.5f),
		};

        public void Init(int add_smelt, PackageInfoVO[] item)
        {
            // Items are appended, not replaced. The queue is cleared only when the chain reaches
            // its end. With null or empty input, only the smelt-value label appears, and the chain
            // then stops at once.
            if (item != null && item.Length > 0)
            {
                foreach(PackageInfoVO it in item)
                {
                    GetItem.Add(it);
                }
            }
            CreateLabel("获得了熔炼值:"+ add_smelt, new Color(1f, 0.5f, 0));
        }

        private void ShowList(Text PreText)
        {
            // Removal is scheduled on its own timer, while CreatItemList starts the next label
            // straight away. Labels can therefore overlap on screen.
            PreText.DOFade(0, 0.2f).SetDelay(3.0f).OnComplete(() =>
            {
                GameObject.Destroy(PreText.gameObject);
            });
            CreatItemList();
        }

        private void CreatItemList()
        {
            // The last label has landed, so reset the queue and the index for the next smelt.
            if (Num >= GetItem.Count)
            {
                GetItem.Clear();
                Num = 0;
                return;
            }
            CreateLabel("获得了：Lv" + GetItem[Num].ItemVO.level + " " + GetItem[Num].ItemVO.name, qualityColors[GetItem[Num].ItemVO.quality]);
            CreateItem(GetItem[Num]);
            Num++;
        }

        private void CreateLabel(string text,Color useColor)
        {
            var label = new GameObject("InfoLabe");
            label.transform.SetParent(transform.FindChild("TextLayer"));
            label.transform.localPosition = Vector3.zero;
            // Starting at four times the width and tweening back to one gives a horizontal
            // squeeze-in.
            label.transform.localScale = new Vector3(4, 1f, 1f);
            var textInfo = label.AddComponent<Text>();
            var outline = label.AddComponent<Outline>();
            outline.effectColor = Color.black;
            textInfo.font = Resources.Load("Fonts/方正粗圆繁体") as Font;
            textInfo.fontSize = 30;
            Color outColor = useColor;
            textInfo.color = outColor;
            textInfo.text = text;
            // The completion callback is what drives the whole chain: ShowList fades this label
            // and creates the next one.
            textInfo.transform.DOScale(Vector3.one, 0.2f).OnComplete(()=>ShowList(textInfo));
        }

        private void CreateItem(PackageInfoVO info)
        {
            GameObject GObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", TopMsgController.Instance.container);
            GObj.GetComponent<View.Activity.ItemIconView>().Init(info);
            // Icons fan out around the centre. Num 0 sits at 0, 1 at +30, 2 at −60 and 3 at +90.
            int flag = Num % 2 == 0 ? -1 : 1;
            GObj.transform.localPosition = new Vector3(flag * Num * 30, 0);
            GObj.transform.localScale = Vector3.one;
            TopMsgController.Instance.ShowItemMove(GObj, new Vector3(60, -400), 0.3f, 0.2f);
        }

	}
}
