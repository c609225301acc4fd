/*
 * Game-level analytics calls. StartGame runs once per session, guarded by gamePlaying. It
 * initializes Mixpanel and sends a $set_once profile update, then a $set update with name, email,
 * source and resolution. StartLevel records the start time and sends "Level started". EndLevel
 * sends "Level ended", with playtime measured from that time. StartGame must run first, because
 * SendEvent logs an error and sends nothing until a token is set.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MixpanelEvents : MonoBehaviour
{
    private static bool gamePlaying = false;
    /// <summary>
    /// If EndLevel runs without a prior StartLevel, playtime comes out as Time.time minus this
    /// value, which is negative.
    /// </summary>
    private static float levelStartTime = 999999f;

    public static void StartGame()
    {
        if (!gamePlaying)
        {
            Debug.LogError("TODO: Replace test token with cannonflight token!");
            Mixpanel.InitializeMixpanel("YOUR_MIXPANEL_TOKEN");
            JSONClass setOnceProperties = new JSONClass();
            // UTC time without a zone suffix.
            setOnceProperties["$created"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss");
            setOnceProperties["Unique ID"] = PlayerPrefs.GetString("UniqueID", "UnityError");
            setOnceProperties["Platform"] = LoadConfigDynamic.platform;
            setOnceProperties["OS"] = Application.platform.ToString();
            setOnceProperties["Build"] = Application.version;
            KeyValuePair<string, JSONClass> setOnceOperation = new KeyValuePair<string, JSONClass>("$set_once", setOnceProperties);
            Mixpanel.SendUserEvent(setOnceOperation);

            JSONClass setProperties = new JSONClass();
            // Sent as empty strings when there is no current profile.
            string playerName = string.Empty;
            string playerEmail = string.Empty;

            if (UserProfile.Current != null)
            {
                playerName = UserProfile.Current.Name;
                playerEmail = UserProfile.Current.Email;
            }

            setProperties["$name"] = playerName;
            setProperties["$email"] = playerEmail;

            setProperties["Source"] = "Unknown";
            // For example, "1920x1080".
            setProperties["Resolution selected"] = Screen.width + "x" + Screen.height;
            KeyValuePair<string, JSONClass> setOperation = new KeyValuePair<string, JSONClass>("$set", setProperties);
            Mixpanel.SendUserEvent(setOperation);
            gamePlaying = true;
        }
    }
    
    public static void StartLevel(CF_GameArenas levelName, bool tutorialActive, CF_Characters characterChosen)
    {
        Dictionary<string, string> prop = new Dictionary<string, string>();
        prop.Add("level", levelName.ToString());
        if (tutorialActive)
        {
            prop.Add("tutorial", "yes");
        }
        else
        {
            prop.Add("tutorial", "no");
        }
        prop.Add("character", characterChosen.ToString());

        // Seconds since startup, used by EndLevel.
        levelStartTime = Time.time;
        Mixpanel.SendEvent("Level started", true, prop);
    }

    public static void EndLevel(int score, float maxHeight, int starsCollected, string[] lettersCollected)
    {
        Dictionary<string, string> prop = new Dictionary<string, string>();      
        prop.Add("Score", score.ToString());
        prop.Add("Playtime", (Time.time - levelStartTime).ToString());
        prop.Add("Height", maxHeight.ToString());
        
        string letters = string.Empty;
        // Joins the uppercased letters with commas, so ["a","b","c"] becomes "A,B,C"; an empty
        // array gives an empty string.
        for (int i = 0; i < lettersCollected.Length; i++)
        {
            letters += lettersCollected[i].ToUpper();
            if (i < lettersCollected.Length - 1)
            {
                letters += ",";
            }
        }
        prop.Add("Letters collected", letters);
        
        prop.Add("Stars collected", starsCollected.ToString());
        // Event lowercases these keys, so "Letters collected" is sent as "letters collected".
        Mixpanel.SendEvent("Level ended", true, prop);
    }
}
