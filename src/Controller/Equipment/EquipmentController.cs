/*
 * Declares an equipment controller whose only member is an empty constructor, built on the
 * Singleton<EquipmentController> base type.
 */
using LitJson;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Equipment;

namespace Galletor.Hunter.Controller.Equipment
{
	public class EquipmentController : Singleton<EquipmentController>
	{		 
		public EquipmentController () 
		{}
	}
}
