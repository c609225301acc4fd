/*
 * Gives the device a persistent random ID and stores it in PlayerPrefs.
 */
using System;
using UnityEngine;

public class CreateUniqueId : MonoBehaviour
{
    private string letters = "abcdefghijklmnopqrstuvwxyz0123456789";

	private void Start()
	{
		string uniqueId = PlayerPrefs.GetString("UniqueID", string.Empty);
		Debug.Log(uniqueId);
		if (string.IsNullOrEmpty(uniqueId))
		{
			// Makes 64 characters, each picked from the 36 symbols; the int Random.Range excludes
			// its upper bound.
			int length = 64;
			for (int i = 0; i < length; i++)
			{
				uniqueId += this.letters[UnityEngine.Random.Range(0, this.letters.Length)];
			}
		}
		Debug.Log("Unique ID:" + uniqueId);
		// The ID is saved on every Start, even when it already existed.
		PlayerPrefs.SetString("UniqueID", uniqueId);
		PlayerPrefs.Save();
	}
}
