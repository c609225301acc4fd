/*
 * Sends analytics to Mixpanel over HTTP GET requests. InitializeMixpanel stores the token and
 * creates a persistent object carrying this component to run coroutines. SendEvent and
 * SendUserEvent fill in a distinct id from PlayerPrefs and an optional time, then build an Event
 * or UserEvent. The send methods serialize that object to JSON, encode it as UTF-8 and then
 * base64, and place it in the request query. outstandingCalls counts requests in flight, and
 * IsAllDataSend reports when it is zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MixpanelAPI;
using SimpleJSON;

public class Mixpanel : MonoBehaviour
{
    /// <summary>
    /// The {0} placeholder receives the base64 payload.
    /// </summary>
    private const string APIURL = "https://api.mixpanel.com/track/?data={0}";
    private const string USERAPIURL = "http://api.mixpanel.com/engage/?data={0}";
    /// <summary>
    /// Host component for request coroutines; the Unity null check treats a destroyed host as
    /// missing.
    /// </summary>
    private static MonoBehaviour mixpanelMono = null;
    private static string mixpanelAPIToken;
    private static int outstandingCalls;

    /// <summary>
    /// A second call keeps the existing host but replaces the token and zeroes the in-flight
    /// counter.
    /// </summary>
    public static void InitializeMixpanel(string token)
    {
        if (mixpanelMono == null)
        {
            var mgo = new GameObject("[Mixpanel Monobehaviour]");
            DontDestroyOnLoad(mgo);
            mixpanelMono = mgo.AddComponent<Mixpanel>();
        }
        mixpanelAPIToken = token;
        outstandingCalls = 0;
    }
    
    /// <summary>
    /// addCustomTime of -1 means no time property; coroutine false sends the request without
    /// waiting for its result.
    /// </summary>
    public static void SendEvent(string eventName, bool addUniqueIdentifier, Dictionary<string, string> properties = null, bool coroutine = true, long addCustomTime = -1)
    {
        if (string.IsNullOrEmpty(mixpanelAPIToken))
        {
            Debug.LogError("[Mixpanel] InitializeMixpanel was not called first!");
            return;
        }

        if (mixpanelMono == null)
        {
            InitializeMixpanel(mixpanelAPIToken);
        }

        // A dictionary passed in by the caller is changed in place by the additions below.
        if (properties == null)
        {
            properties = new Dictionary<string, string>();
        }

        if (addUniqueIdentifier)
        {
            // Dictionary.Add throws if properties already holds distinct_id; "UnityError" is used
            // when no UniqueID is stored.
            properties.Add("distinct_id", PlayerPrefs.GetString("UniqueID", "UnityError"));
        }

        if (addCustomTime != -1)
        {
            properties.Add("time", addCustomTime.ToString());
        }

        MixpanelAPI.Event ev = new MixpanelAPI.Event(eventName, mixpanelAPIToken, properties);

        if (!coroutine)
        {
            SendToDatabaseNormal(ev);
        }
        else
        {
            mixpanelMono.StartCoroutine(SendToDatabase(ev));
        }
    }
    
    public static void SendUserEvent(KeyValuePair<string, JSONClass> operation, Dictionary<string, string> properties = null, long addCustomTime = -1)
    {
        if (string.IsNullOrEmpty(mixpanelAPIToken))
        {
            Debug.LogError("[Mixpanel] InitializeMixpanel was not called first!");
            return;
        }

        if (mixpanelMono == null)
        {
            InitializeMixpanel(mixpanelAPIToken);
        }

        if (properties == null)
        {
            properties = new Dictionary<string, string>();
        }
        
        // Always added, because UserEvent.SerializeToJSON refuses to serialize without
        // $distinct_id.
        properties.Add("$distinct_id", PlayerPrefs.GetString("UniqueID", "UnityError"));

        if (addCustomTime != -1)
        {
            properties.Add("$time", addCustomTime.ToString());
        }

        UserEvent ev = new UserEvent(operation, mixpanelAPIToken, properties);
        mixpanelMono.StartCoroutine(SendToDatabase(ev));
    }

    /// <summary>
    /// True when no coroutine-tracked request is still in flight.
    /// </summary>
    public static bool IsAllDataSend()
    {
        if (outstandingCalls == 0)
        {
            return true;
        }
        
        return false;
    }

    private static IEnumerator SendToDatabase(MixpanelAPI.Event ev)
    {
        outstandingCalls++;

        string json = ev.SerializeToJSON();
        // Encodes the string as UTF-16 and then converts it, which gives the same bytes as
        // encoding straight to UTF-8.
        var bytes = Encoding.Unicode.GetBytes(json);
        bytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, bytes);
        string base64 = Convert.ToBase64String(bytes);
        string url = string.Format(APIURL, base64);

        WWW www = new WWW(url);
		// Yielding the WWW resumes the loop once the request has finished.
		while(!www.isDone)
        {
            yield return www;
        }

        // A transport error and a response body of "0" are each logged as failures, with separate
        // messages.
        if (www.error != null)
        {
            Debug.LogWarning("[Mixpanel] Error sending event: " + www.error);
        }
        else if (www.text.Trim() == "0")
        {
            Debug.LogWarning("[Mixpanel] Error processing event: " + www.text);
        }

        // The counter is only decremented while it is above zero, so a send that completes after
        // InitializeMixpanel reset it leaves it at zero.
        if (outstandingCalls > 0)
        {
            outstandingCalls--;
        }
    }
    
    /// <summary>
    /// Same path as the track sender, but uses the engage URL format.
    /// </summary>
    private static IEnumerator SendToDatabase(UserEvent ev)
    {
        outstandingCalls++;

        string json = ev.SerializeToJSON();
        var bytes = Encoding.Unicode.GetBytes(json);
        bytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, bytes);
        string base64 = Convert.ToBase64String(bytes);
        string url = string.Format(USERAPIURL, base64);

        WWW www = new WWW(url);
		while(!www.isDone)
        {
            yield return www;
        }

        if (www.error != null)
        {
            Debug.LogWarning("[Mixpanel] Error sending user event: " + www.error);
        }
        else if (www.text.Trim() == "0")
        {
            Debug.LogWarning("[Mixpanel] Error processing user event: " + www.text);
        }

        if (outstandingCalls > 0)
        {
            outstandingCalls--;
        }
    }

    /// <summary>
    /// The counter is raised and lowered within this one call, so IsAllDataSend never waits for
    /// these requests.
    /// </summary>
    private static void SendToDatabaseNormal(MixpanelAPI.Event ev)
    {
        outstandingCalls++;

        string json = ev.SerializeToJSON();
        var bytes = Encoding.Unicode.GetBytes(json);
        bytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, bytes);
        string base64 = Convert.ToBase64String(bytes);
        string url = string.Format(APIURL, base64);

        WWW www = new WWW(url);

        if (outstandingCalls > 0)
        {
            outstandingCalls--;
        }
    }
}
