/*
 * Each frame, blends the fog colour between two colours based on player 0's heading.
 */
using UnityEngine;

public class FogColorUpdate : MonoBehaviour 
{
	public Color32 frontFogColor;
	public Color32 backFogColor;

	public float offsetAngle = 90f;

	void Update ()
	{
		float rotY = (Player.Retrieve(0).cachedTransform.rotation.eulerAngles.y + offsetAngle) % 360f;

		// rotY 0 or 360 gives 1, the back colour; rotY 180 gives 0, the front colour.
		float lerp = Mathf.Abs( (rotY / 180f) - 1f );
		RenderSettings.fogColor = Color32.Lerp(frontFogColor, backFogColor, lerp);
	}
}
