/*
 * Writes each loaded lightmap's far texture to the debug log once, on Awake.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
	public class AutoLoadLightmap : MonoBehaviour
	{
		protected void Awake()
		{
			for (int i=0; i<LightmapSettings.lightmaps.Length; i++) {
				Debug.Log (LightmapSettings.lightmaps [i].lightmapFar);
			
			}

		}
	}
}
