/*
 * Sets the upgrade button and change button label sprites from ResourceManager paths when the
 * object awakes; the empty constructor does nothing.
 */
using UnityEngine;
using Galletor.Hunter.Manager;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Martial
{
	public class MartialDetail1 : MonoBehaviour
	{

		public MartialDetail1 ()
		{
		}

		void Awake(){
			string path = ResourceManager.GetPath (false, true, "Martial/zi-shengjiwuxue");
			transform.Find ("martialState/martialUpBtn/name").GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
			path = ResourceManager.GetPath (false, true, "Martial/zi-qiehuan");
			transform.Find ("martialState/TopInfo/ChangeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite> (path);
		}
	}
}
