/*
 * Represents one Mixpanel engage update. Top-level fields are $token, the lowercased extra
 * properties and one operation key such as "$set" mapped to its JSON object.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace MixpanelAPI
{
	public class UserEvent
	{
		private KeyValuePair<string, JSONClass> operation = new KeyValuePair<string, JSONClass>();
		private Dictionary<string, string> property = new Dictionary<string, string>();
		
		public UserEvent(KeyValuePair<string, JSONClass> op, string token, Dictionary<string, string> prop = null)
		{
			property.Add("$token", token);
			
			if (prop != null)
			{
				foreach (KeyValuePair<string, string> pair in prop)
				{
					// Keys are lowercased, so callers' mixed-case keys collide if they differ only
					// in case.
					property.Add(pair.Key.ToLower(), pair.Value);
				}
			}
			
			operation = op;
		}
		
		public string SerializeToJSON()
		{
			if (!property.ContainsKey("$token"))
			{
				Debug.LogError("[Mixpanel] Event does not have a property named $token.");
				return null;
			}
			
			// Mixpanel.SendUserEvent always supplies this key before constructing the event.
			if (!property.ContainsKey("$distinct_id"))
			{
				Debug.LogError("[Mixpanel] Event does not have a property named $distinct_id.");
				return null;
			}
			
			JSONClass main = new JSONClass();
			
			foreach (KeyValuePair<string, string> pair in property)
			{
				main[pair.Key] = pair.Value;
			}
			
			// Written last, so it overrides a property that has the same key.
			main[operation.Key] = operation.Value;
			
			return main.ToJSON(0);
		}
	}
}
