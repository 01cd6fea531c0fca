/*
 * Singleton-style component that forwards game events to Firebase Analytics. Instance is set in
 * Start, so it is null before then.
 */
using UnityEngine;
using Firebase.Analytics;

public class AnalyticsController : MonoBehaviour {

    private static AnalyticsController instance = null;

    public static AnalyticsController Instance {
        get {
            return instance;
        }
    }

    void Start () {
        instance = this;
    }

    public void SendEvent(string _cat , string _action) {

        Debug.Log("!!! event " + _cat + " " + _action);
        // Only the action is sent to Firebase. The category appears only in the log.
        FirebaseAnalytics.LogEvent(_action);

    }

    public void RegisterRace(int _count, int _track_id, int _difficulty, int _result) {

        string[] dif_strings = { "easy" , "medium" , "hard"};

        if(_count > 1) {
            // Example: track 3, difficulty 1, result 2 gives the event "finish_3_medium_2".
            SendEvent("races" , "finish_" + _track_id + "_" + dif_strings[_difficulty] + "_" + _result );
        }

        if(_result != -1) {
            SendEvent("races" , "count" + _count);
        }
    }


}
