/*
 * Replaces the scene's lightmaps with one far lightmap loaded from Resources, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightingMappingAdd : MonoBehaviour {
	
	void Awake() {
		//load light map
		LightmapData[] lightmaps = new LightmapData[1];
		lightmaps[0] = new LightmapData();
		lightmaps[0].lightmapFar = Resources.Load("LightmapFar-0") as Texture2D;
		LightmapSettings.lightmaps = lightmaps;
	}
	

}
