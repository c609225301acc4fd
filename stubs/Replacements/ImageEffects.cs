// Stands in for Unity Standard Assets' image effects (not those assets): components holding the settings the scripts set; they render nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class DepthOfField : MonoBehaviour { }

	public class Fisheye : MonoBehaviour
	{
		public float strengthX;
		public float strengthY;
	}
}
