/*
 * An editor tool that places allTransforms around this object's position. They can be spaced
 * evenly on a vertical circle or a horizontal circle, or on a rising spiral whose radius shrinks
 * with each item.
 */
using UnityEngine;

public class SetInCircle : MonoBehaviour {

	public float radius;
	public Position type;
	public float spiralHeight;
	public float spiralMinRadius;
	public Transform[] allTransforms;

	[ContextMenu("Set Circle")]
	void setCircle()
	{
		Vector3 center = transform.position;
		for(int i=0;i< allTransforms.Length;i++)
		{
			if(type== Position.upright)
			{
				// With 4 items the angles are 0, 90, 180 and 270 degrees; at 0 the upright item
				// sits one radius above the center.
				allTransforms[i].position = GetCirclePositionUp(center,radius,  360f/allTransforms.Length*i);
			}
			if(type== Position.flat)
			{
				allTransforms[i].position = GetCirclePositionFlat(center,radius,  360f/allTransforms.Length*i);
			}
			if(type== Position.spiral)
			{
				// Item i gets radius radius*(1-i/n)+spiralMinRadius and height spiralHeight*i/n.
				// With n 4, radius 10, min 2 and spiralHeight 8, item 2 gets radius 7 and height
				// 4.
				allTransforms[i].position = GetSpiralPosition(center,radius-radius*((float)i/(float)allTransforms.Length)+spiralMinRadius,  360f/allTransforms.Length*i,spiralHeight/allTransforms.Length*i);
			}
		}
	}

	Vector3 GetCirclePositionUp(Vector3 center, float radius, float angle)
	{ 
		Vector3 pos; 
		pos.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad); 
		pos.y = center.y + radius * Mathf.Cos(angle * Mathf.Deg2Rad); 
		pos.z = center.z;
		return pos; 
	}
	
	Vector3 GetCirclePositionFlat(Vector3 center, float radius, float angle)
	{ 
		Vector3 pos; 
		// Flat circles start on the +x side and turn toward +z.
		pos.x = center.x + radius * Mathf.Cos(angle * Mathf.Deg2Rad); 
		pos.y = center.y;
		pos.z = center.z + radius * Mathf.Sin(angle * Mathf.Deg2Rad); 
		return pos; 
	}

	Vector3 GetSpiralPosition(Vector3 center, float radius, float angle,float height)
	{ 
		Vector3 pos; 
		pos.x = center.x + radius * Mathf.Cos(angle * Mathf.Deg2Rad); 
		pos.y = center.y+height;
		pos.z = center.z + radius * Mathf.Sin(angle * Mathf.Deg2Rad); 
		return pos; 
	}

	public enum Position 
	{
		upright,
		flat,
		spiral
	}
}
