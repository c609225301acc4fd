/*
 * Strips every character other than ASCII letters, digits and spaces from the attached InputField
 * each time its value changes.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class AlphanumericInputWithSpaces : MonoBehaviour
{
	void Awake()
	{
		GetComponent<InputField>().onValueChanged.AddListener(OnValueChanged);
	}
	
	public void OnValueChanged(string value)
	{
		// Each character is tested alone, so the anchors and plus sign just require one allowed
		// character.
		Regex regex = new Regex(@"^[0-9A-Za-z ]+$");

		string resValue = string.Empty;

		foreach (char c in value) {
	    if (regex.IsMatch(c.ToString())){
				resValue += c.ToString();
			}
	  }

		GetComponent<InputField>().text = resValue;
	}
}
