/*
 * Fills one scene-copy entry from its VO and config: remaining daily attempts, a background picked
 * by sid, and a greyed look when the player's level is below the required level.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
		public class SenceCopyItem : MonoBehaviour
		{

				public RawImage Img_Bg;
				public Text Txt_Title;
				
				public Text Txt_Info;

				SenceCopyItemVO _data;

				public int LastTime;

				public void SetData (SenceCopyItemVO data)
				{
						_data = data;
						
						SenceCopyConfig config = data.Config;
						// Remaining attempts; e.g. limit_time 3 and count 1 give 2.
						LastTime = config.limit_time - data.count;
						Txt_Info.text = string.Format ("等级:{0}级   推荐人数:{1}   今日剩余次数:{2}", config.limit_level, config.player_num, LastTime);
						// sid % 4 + 1 cycles through four backgrounds; e.g. sid 6 picks background
						// 3.
						string path = "Textures/Adventure/SenceCopy/关卡按钮-" + (data.sid % 4 + 1);
						Img_Bg.texture = Resources.Load<Texture> (path);

						if (UserModel.Instance.Level < config.limit_level) {
								Material mat = Resources.Load<Material> ("Materials/Grey Material");
								Img_Bg.material = mat;
								Txt_Title.text = string.Format ("<color=#777777>{0}</color>", config.name);
						} else {
								Img_Bg.material = null;
								Txt_Title.text = config.name;
						}
				}

				/// <summary>
				/// Reads _data, so SetData must have been called first.
				/// </summary>
				public int Sid {
						get {
								return _data.sid;
						}
				}
		}
}
