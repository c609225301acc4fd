/*
 * Asset of per-character tuning values read by the player's components: the 0..2 factors scale
 * values such as input axes and the wall-bounce multiplier, and the 0..1 stats are visual ratings
 * looked up through GetStats.
 */
using UnityEngine;

public class PlayerSettings : ScriptableObject
{
    [Header("Input")]
    [Range(0, 2)]
    public float horizontalInputSpeedFactor = 1f;

    [Range(0, 2)]
    public float verticalInputSpeedFactor = 1f;

    [Header("Movement")]
    [Range(0, 2)]
    public float gravityFactor = 1f;

    [Space(8)]
    [Range(0, 2)]
    public float speedCapFactor = 1f;

    [Range(0, 2)]
    public float accumulatedSpeedCapFactor = 1f;

    [Range(0, 2)]
    [Space(8)]
    public float wallBounceSpeedMultiplierFactor = 1f;

    [Range(0, 2)]
    [Space(8)]
    public float BounceSpeedMultiplierFactor = 1f;

    [Header("Rotation")]
    [Range(0, 2)]
    public float rotatedUpwardsSpeedDeltaFactor = 1f;

    [Range(0, 2)]
    public float rotatedNeutralSpeedDeltaFactor = 1f;

    [Range(0, 2)]
    public float rotatedDownwardsSpeedDeltaFactor = 1f;

    [Range(0, 2)]
    [Space(8)]
    public float speedCapSucceededDeltaFactor = 1f;

    // Neutral Rotation

    [Range(0, 2)]
    [Space(8)]
    public float resetToNeutralRotationSpeedFactor = 1f;

    [Range(0, 2)]
    public float resetZAxisRotationSpeedFactor = 1f;

    /// <summary>
    /// These stats feed visuals only; GetStats maps each CharacterStats value to one of the three
    /// fields below.
    /// </summary>
    [Header("Stats (visuals)")]

    [Range(0, 2)]
    public float scale = 1f;

    [Range(0, 1)]
    public float speedStats = 0.5f;

    [Range(0, 1)]
    public float bounceStats = 0.5f;

    [Range(0, 1)]
    public float agilityStats = 0.5f;

    // Methods

    public enum CharacterStats
    {
        Speed,
        Bounce,
        Agility
    }

    public float GetStats(CharacterStats statsType)
    {
        switch (statsType)
        {
            case CharacterStats.Speed:
                return speedStats;
            case CharacterStats.Bounce:
                return bounceStats;
            case CharacterStats.Agility:
                return agilityStats;
            default:
                // Reached only for values outside the three defined members, e.g. an integer cast
                // to CharacterStats.
                throw new System.ArgumentOutOfRangeException("statsType");
        }
    }
}
