/*
 * Turns fog off while this camera renders, then back on afterward.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FogDisable : MonoBehaviour 
{
	void OnPreRender()
	{
		RenderSettings.fog = false;
	}

	void OnPostRender()
	{
		RenderSettings.fog = true;
	}
}
