/*
 * Adds nothing to PlayerPickupVisuals; letter collectable visuals derive from it.
 */
using UnityEngine;

public class PlayerCollectableVisuals : PlayerPickupVisuals 
{

}
