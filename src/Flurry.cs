/*
 * A static analytics front end that forwards session, event and user-setting calls to
 * FlurryAndroid.Instance. Each method first logs its name and arguments when DEBUG is set. It then
 * returns early in the Unity editor, so the native side is reached only on a device build. Init
 * records that it has run, and the Initialized property reads that flag back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Flurry : MonoBehaviour {
	/// <summary>
	/// When true, every wrapper prints its call to the Unity console before the editor check, so
	/// the trace also appears when running in the editor.
	/// </summary>
	public static bool DEBUG = false;

	public static void Init(string sessionID) {  
		// This is set before the editor return, so Initialized reads true in the editor even
		// though FlurryAndroid.Instance.Init is never called there.
		_initialized = true;
		if(DEBUG) Debug.Log ("Flurry:Initializing");
		if (Application.isEditor) return;
		FlurryAndroid.Instance.Init(sessionID);
	}
	
	public static void SetCrashReportingEnabled(bool value) {
		if(DEBUG) Debug.Log ("Flurry:SetCrashReportingEnabled:"+value.ToString());
		if (Application.isEditor) return;
	}

	public static void SetSessionReportsOnCloseEnabled(bool value) {
		if(DEBUG) Debug.Log ("Flurry:SetSessionReportsOnCloseEnabled:"+value.ToString());
		if (Application.isEditor) return;
	}

	public static void SetLogLevel(int logLevel) {
		if(DEBUG) Debug.Log ("Flurry:SetLogLevel:"+logLevel.ToString());
		if (Application.isEditor) return;
		FlurryAndroid.Instance.SetLogLevel(logLevel);
	}

	public static void SetDebugLogEnabled(bool value) {
		if(DEBUG) Debug.Log ("Flurry:SetDebugLogEnabled:"+value.ToString());
		if (Application.isEditor) return;
		FlurryAndroid.Instance.SetDebugLogEnabled(value);
	}

	public static void SetSessionReportsOnPauseEnabled(bool value) {
		if(DEBUG) Debug.Log ("Flurry:SetSessionReportsOnPauseEnabled:"+value.ToString());
		if (Application.isEditor) return;
	}

	public static void SetEventLoggingEnabled(bool value) {
		if(DEBUG) Debug.Log ("Flurry:SetEventLoggingEnabled:"+value.ToString());
		if (Application.isEditor) return;
		FlurryAndroid.Instance.SetEventLoggingEnabled(value);
	}
	
	public static void StartSession(String sessionID = null) {
		if(DEBUG) Debug.Log ("Flurry:StartSession:");
		if (Application.isEditor) return;
		FlurryAndroid.Instance.StartSession();
	}
	
	public static void LogEvent(String eventName) {
		if(DEBUG) Debug.Log ("Flurry:LogEvent:"+eventName);
		if (Application.isEditor) return;
		FlurryAndroid.Instance.LogEvent(eventName);
	}

	/// <summary>
	/// parameters is a flat key/value list: even indices are keys and each following odd index is
	/// its value. For example, ["level","3","mode","hard"] gives {level:3, mode:hard}. An unpaired
	/// trailing element is skipped because the loop starts at 1 and steps by 2.
	/// </summary>
	public static void LogEvent(String eventName, String[] parameters) {
		if(DEBUG) Debug.Log ("Flurry:LogEvent:"+eventName+(parameters != null ? string.Join(":",parameters) : ""));
		if (Application.isEditor) return;
		Dictionary<String,String> dict = new Dictionary<string, string>(parameters != null ? parameters.Length : 0);
		if (parameters != null) {
			// Keys must be distinct, since Dictionary.Add throws on a duplicate key.
			for (int i = 1; i < parameters.Length; i+=2) {
				dict.Add(parameters[i-1],parameters[i]);
			}
			// The false argument logs an untimed event; LogTimedEvent passes true for the same
			// call shape.
			FlurryAndroid.Instance.LogEvent(eventName, dict, false);
		}else
			FlurryAndroid.Instance.LogEvent(eventName, false);
	}

	public static void LogTimedEvent(String eventName) {
		if(DEBUG) Debug.Log ("Flurry:LogTimedEvent:"+eventName);
		if (Application.isEditor) return;
		// Starts a timed event, which is closed by calling EndTimedEvent with the same eventName.
		FlurryAndroid.Instance.LogEvent(eventName, true);
	}

	public static void EndTimedEvent(String eventName) {
		if(DEBUG) Debug.Log ("Flurry:EndLogTimedEvent:"+eventName);
		if (Application.isEditor) return;
		FlurryAndroid.Instance.EndTimedEvent(eventName);
	}

	public static void SetGender(String gender) {
		if(DEBUG) Debug.Log ("Flurry:SetGender:"+gender);
		if (Application.isEditor) return;
		FlurryAndroid.Instance.SetGender(gender);
	}

	public static void SetUserID(String userID) {
		if(DEBUG) Debug.Log ("Flurry:SetUserID:"+userID);
		if (Application.isEditor) return;
		FlurryAndroid.Instance.SetUserID(userID);	
	}
	
	public static void EndSession()
	{
		if(DEBUG) Debug.Log ("Flurry:EndSession");
		if (Application.isEditor) return;
		FlurryAndroid.Instance.EndSession();
	}

	public static void ResumeSession()
	{
		if(DEBUG) Debug.Log ("Flurry:ResumeSession");
		if (Application.isEditor) return;
		FlurryAndroid.Instance.ResumeSession();
	}

	private static String _sessionID = null;
	private static bool _initialized = false;	
	/// <summary>
	/// Reports only that Init was called, not whether the native initialization succeeded.
	/// </summary>
	public static bool Initialized 
	{
		get
		{
			return _initialized;
		}
	}
}
