using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Announces a new character or a new arena; callers wait until its button closes it.
/// </summary>
public class UnlockedPanel : IPanel
{
	[SerializeField]
	private Text text;

	public bool UnlocksCharacter
	{
		set { text.text = ScriptLocalization.Get(value ? "New Character Unlocked" : "New Arena Unlocked"); }
	}

	public void Button_Close()
	{
		Deactivate();
	}
}
