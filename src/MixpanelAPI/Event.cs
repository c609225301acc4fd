/*
 * Represents one Mixpanel track event: a name and string properties, seeded with the token. It
 * serializes as an "event" field plus a nested "properties" object.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace MixpanelAPI
{
	public class Event
	{
		private string eventName;
		private Dictionary<string, string> properties = new Dictionary<string, string>();
		
		public Event(string name, string token, Dictionary<string, string> prop = null)
		{
			eventName = name;
			// Added before the caller's keys, so a caller key that lowercases to "token" makes Add
			// throw.
			properties.Add("token", token);
			
			if (prop != null)
			{
				foreach (KeyValuePair<string, string> pair in prop)
				{
					// Keys are lowercased, so "Score" becomes "score", and two keys that differ
					// only in case throw.
					properties.Add(pair.Key.ToLower(), pair.Value);
				}
			}
		}
		
		public string SerializeToJSON()
		{
			if (string.IsNullOrEmpty(eventName))
			{
				Debug.LogError("[Mixpanel] Event does not have an event name assigned.");
				return null;
			}
			if (!properties.ContainsKey("token"))
			{
				Debug.LogError("[Mixpanel] Event does not have a property named token.");
				return null;
			}
			
			JSONClass main = new JSONClass();
			main.Add("event", eventName);
			foreach (KeyValuePair<string, string> pair in properties)
			{
				// SimpleJSON's indexer creates the "properties" object on the first assignment.
				main["properties"][pair.Key] = pair.Value;
			}
			
			return main.ToJSON(0);
		}
	}
}
