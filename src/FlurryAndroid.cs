/*
 * Bridges Unity code to the Android Flurry analytics agent, forwarding each call through JNI to
 * static methods of com.flurry.android.FlurryAgent. A lazily created shared instance holds the
 * Java class handles and the current Unity activity, which Init fills in once. The other methods
 * use those handles, so Init must run before them or they reach null fields. The dictionary
 * overload of LogEvent copies its entries into a Java HashMap before passing them on.
 */
using System.Collections.Generic;
using UnityEngine;
public class FlurryAndroid {

    #region SINGLETON
    private static FlurryAndroid _instance;
    public FlurryAndroid(){}
    /// <summary>
    /// Created on first access without locking. The public constructor still allows separate
    /// instances, and each one needs its own Init.
    /// </summary>
    public static FlurryAndroid Instance {
        get {
            if (_instance == null) {
                _instance = new FlurryAndroid();
            }
            return _instance;
        }
    }
    #endregion
    
    public enum FlurryEventRecordStatusTranslated
    {
        FlurryEventFailed = 0,
        FlurryEventRecorded,
        FlurryEventUniqueCountExceeded,
        FlurryEventParamsCountExceeded,
        FlurryEventLogCountExceeded,
        FlurryEventLoggingDelayed,
    }
    
    //Private fields
    private bool _initialized = false;
    private string _flurryAppID;
    private AndroidJavaClass flurryAgent;
    private AndroidJavaClass unityPlayer;
    private AndroidJavaClass flurryGenderContants;
    private AndroidJavaClass flurryEventRecordStatus;
    private AndroidJavaObject currentActivity;
 
    
    public void Init(string flurryAppID)
    {
        // Repeat calls return here, so the first app ID passed is the one kept.
        if (_initialized) {
            return;
        }
        _initialized = true;
        _flurryAppID = flurryAppID;
        
        //Initialize the AndroidJavaClasses
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        flurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
        flurryGenderContants = new AndroidJavaClass("com.flurry.android.Constants");
        flurryEventRecordStatus = new AndroidJavaClass("com.flurry.android.FlurryEventRecordStatus");
        // Read once from UnityPlayer's static field and reused by every session call.
        currentActivity  = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
        
        //Initialize Flurry
        flurryAgent.CallStatic("init", currentActivity, flurryAppID);
    }
 
    public void StartSession()
    {
        flurryAgent.CallStatic("onStartSession", currentActivity);
    }
 
    /// <summary>
    /// Uses the overload of onStartSession that also takes the stored app ID. It does nothing when
    /// Init was never called or was given an empty ID.
    /// </summary>
    public void ResumeSession()
    {
        if (!string.IsNullOrEmpty (_flurryAppID)) {
            flurryAgent.CallStatic ("onStartSession", currentActivity, _flurryAppID);
        }
    }
 
    public void EndSession()
    {
        flurryAgent.CallStatic("onEndSession", currentActivity);
    }
 
    public void SetDebugLogEnabled(bool enabled)
    {
        flurryAgent.CallStatic("setLogEnabled", enabled);
    }
 
    public void SetLogLevel(int logLevel)
    {
        flurryAgent.CallStatic("setLogLevel", logLevel);
    }
 
    public void SetEventLoggingEnabled(bool enabled)
    {
        flurryAgent.CallStatic("setLogEvents", enabled);
    }
 
    public void SetContinueSessionMillis(long milliseconds)
    {
        flurryAgent.CallStatic("setContinueSessionMillis", milliseconds);
    }
 
    public void LogError(string errorId, string message, string errorClass)
    {
        flurryAgent.CallStatic("onError", errorId, message, errorClass);
    }
 
    public void LogPageView()
    {
        flurryAgent.CallStatic("onPageView");
    }
 
    public void SetUserID(string userId)
    {
        flurryAgent.CallStatic("setUserId", userId);
    }
 
    public void SetAge(int age)
    {
        flurryAgent.CallStatic("setAge", age);
    }
 
    public void SetGender(string gender)
    {
        // Only the exact string "m" maps to MALE. Any other value, such as "M", "f" or null, maps
        // to FEMALE.
        flurryAgent.CallStatic("setGender", gender == "m" ? flurryGenderContants.GetStatic<byte>("MALE") : flurryGenderContants.GetStatic<byte>("FEMALE"));
    }
 
    public void SetReportLocation(bool reportLocation)
    {
        flurryAgent.CallStatic("setReportLocation", reportLocation);
    }

    public void LogEvent(string eventId) {
        // The returned status object is written to the Unity log.
        AndroidJavaObject status = flurryAgent.CallStatic<AndroidJavaObject>("logEvent", eventId);
        Debug.Log ("LogEvent: " + status);
    }
 
    public void LogEvent(string eventId, bool timed) {
        AndroidJavaObject status = flurryAgent.CallStatic<AndroidJavaObject>("logEvent", eventId, timed);
        Debug.Log ("LogEvent - timed: " + status);
    }
 
    public void LogEvent(string eventId, Dictionary<string,string> parameters, bool timed = false) {
        using (AndroidJavaObject eventParams = new AndroidJavaObject("java.util.HashMap")) {
            // The put method ID is looked up once on the HashMap class and reused for every entry.
            // The (Object, Object) signature matches java.util.Map.put.
            System.IntPtr putMethod = AndroidJNIHelper.GetMethodID (eventParams.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
            object[] args = new object[2];
            // An empty dictionary logs the event with an empty map.
            foreach (KeyValuePair<string, string> entry in parameters)
            {
                // Each key and value is wrapped as a java.lang.String and disposed right after
                // put. This releases its Java reference before the next entry. The args array is
                // reused for every entry.
                using (AndroidJavaObject k = new AndroidJavaObject ("java.lang.String", entry.Key)) {
                    using (AndroidJavaObject v = new AndroidJavaObject ("java.lang.String", entry.Value)) {
                        args[0] = k;
                        args[1] = v;
                        AndroidJNI.CallObjectMethod(eventParams.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
                    }
                }
            }
 
            // The map is still alive here because it is only disposed when the using block ends,
            // after logEvent returns.
            AndroidJavaObject status = flurryAgent.CallStatic<AndroidJavaObject>("logEvent", eventId, eventParams, timed);
            Debug.Log ("LogEvent - params: " + status);
        }
    }

    /// <summary>
    /// Closes a timed event that was started with the same eventId.
    /// </summary>
    public void EndTimedEvent(string eventId){
        flurryAgent.CallStatic("endTimedEvent", eventId);
    }

}
