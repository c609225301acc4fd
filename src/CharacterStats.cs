/*
 * Shows one stat as a localized header and a row of toggles. Initialize turns on each toggle whose
 * threshold, (index+1) divided by the toggle count, is at most the value. Example: with five
 * toggles and a value of 0.6, the first three are on.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class CharacterStats : MonoBehaviour {

    public Text nameText;
    public Transform statRanksContainer;

    protected Toggle[] statRanks;

    protected virtual void Awake()
    {
        statRanks = statRanksContainer.GetComponentsInChildren<Toggle>(includeInactive: true);
    }

    public virtual void Initialize(PlayerSettings.CharacterStats statsType, float statsValue)
    {
        nameText.text = ScriptLocalization.Get(statsType.ToString() + " Stats Header");

        var statRankStep = 1.0f / statRanks.Length;
        for (int index = 0; index < statRanks.Length; index++)
        {
            statRanks[index].isOn = (statRankStep * (index + 1)) <= statsValue;
        }
    }
}
