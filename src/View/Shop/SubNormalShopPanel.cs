/*
 * Common base for shop sub-panels, each of which fills itself in Init.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Shop
{
	public abstract class SubNormalShopPanel :MonoBehaviour
	{
	    public abstract void Init();
	}
}
