/*
 * Tuning asset: the input factors scale aiming speed and the player factors scale the launch speed
 * caps; a value of 1 changes nothing.
 */
using UnityEngine;

public class CannonSettings : ScriptableObject
{
    [Header("Input")]
    [Range(0, 2)]
    public float horizontalInputSpeedFactor = 1;
    [Range(0, 2)]
    public float verticalInputSpeedFactor = 1;

    [Range(0, 2), Header("Player")]
    public float minimumFireStrengthPlayerSpeedFactor = 1;
    [Range(0, 2)]
    public float maximumFireStrengthPlayerSpeedFactor = 1;
}
