/*
 * Component holding a per-object wall bounce factor, limited to the range -2 to 2 in the
 * Inspector.
 */
using System;
using UnityEngine;

public class ICollidable : MonoBehaviour
{
	[Range(-2f, 2f)]
	public float wallbounceFactor = 1f;
}
