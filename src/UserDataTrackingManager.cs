/*
 * Keeps per-install play and purchase statistics on disk across scenes. Three dictionaries are
 * loaded in Awake through Utility.loadDictionary: app-wide dates, per-stage counters and per-sku
 * purchase records. Each public recorder updates one of them and saves it right after a change. On
 * load, every stored stage or purchase string goes through SetTrackerStageData or
 * SetTrackerIapData, and strings those reject are left out. The recorders create their dictionary
 * if it is null, so they still work when loading produced nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserDataTrackingManager : SceneSingleton<UserDataTrackingManager> {
    /// <summary>
    /// These are keys in the app dictionary; each holds the DateTime of the first time the event
    /// was recorded.
    /// </summary>
    public static string KEY_INSTALL_DATE = "install_date";
    public static string KEY_PAY_USER = "pay_user";

    Dictionary<string, System.Object> dicAppTracker = null;
    Dictionary<int, TrackerStageData> dicStageTracker = null;
    Dictionary<string, TrackerIapData> dicIapTracker = null;

    private string appTrackingDataFName = "woz_app_tracking_data";
    private string stageTrackingDataFName = "woz_stage_tracking_data";
    private string iapTrackingDataFName = "woz_iap_tracking_data";

    public UserDataTrackingManager() : base() { }

    // Use this for initialization
    void Awake () {
        // A copy that arrives with a new scene destroys itself, so the instance already kept alive
        // by DontDestroyOnLoad goes on tracking.
        UserDataTrackingManager[]	yetAnotherInstances = (UserDataTrackingManager[])FindObjectsOfType(typeof(UserDataTrackingManager));
        if( 1 < yetAnotherInstances.Length ) {
            Destroy( gameObject );
            return;
        }

        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);

        LoadAppTrackingData();
        LoadStageTrackingData ();
        LoadIapTrackingData ();

        // InstallDate runs after loading so that a stored install date is found and kept; on a
        // first run the current time is saved.
        InstallDate ();
    }

    void LoadAppTrackingData() {
        dicAppTracker = Utility.loadDictionary<string, System.Object> (appTrackingDataFName);
    }
	void LoadStageTrackingData () {
        // Stored values are JSON strings, and any key whose string SetTrackerStageData rejects is
        // skipped.
        Dictionary<int, string> stageTrackerDict = Utility.loadDictionary<int, string> (stageTrackingDataFName);
        if (dicStageTracker == null) {
            dicStageTracker = new Dictionary<int, TrackerStageData>();
        }
        // Clearing makes a reload replace the entries already in memory instead of merging with
        // them.
        dicStageTracker.Clear ();
        foreach (KeyValuePair<int, string> s in stageTrackerDict) {
            string json = s.Value;
            TrackerStageData t = new TrackerStageData ();
            if(t.SetTrackerStageData(json)) {
                dicStageTracker.Add (s.Key, t);
            }
        }
	}

    void LoadIapTrackingData () {
        Dictionary<string, string> iapTrackerDict = Utility.loadDictionary<string, string> (iapTrackingDataFName);
        if (dicIapTracker == null) {
            dicIapTracker = new Dictionary<string, TrackerIapData> ();
        }
        dicIapTracker.Clear ();
        foreach (KeyValuePair<string, string> s in iapTrackerDict) {
            string json = s.Value;
            TrackerIapData t = new TrackerIapData ();
            if(t.SetTrackerIapData(json)) {
                dicIapTracker.Add (s.Key, t);
            }
        }
    }

    void SaveAppTrackingData() {
        Utility.saveDictionary<string, System.Object> (appTrackingDataFName, dicAppTracker);
    }
	void SaveStageTrackingData () {
        Utility.saveDictionary<int, TrackerStageData> (stageTrackingDataFName, dicStageTracker);
    }
    void SaveIapTrackingData () {
        Utility.saveDictionary<string, TrackerIapData> (iapTrackingDataFName, dicIapTracker);
    }

    public void StageSuccess(int stage) {
        if (dicStageTracker == null) {
            dicStageTracker = new Dictionary<int, TrackerStageData> ();
        }
        TrackerStageData t = null;
        if (dicStageTracker.ContainsKey (stage)) {
            t = dicStageTracker[stage];
            // An entry created by StageFail or StageStart may already have a try date; only dates
            // still at DateTime.MinValue are filled, so first dates never move.
            if (DateTime.Compare (t.first_try_date, DateTime.MinValue) == 0) {
                t.first_try_date = System.DateTime.Now;
            }
            if (DateTime.Compare (t.first_success_date, DateTime.MinValue) == 0) {
                t.first_success_date = System.DateTime.Now;
            }
        }
        else {
            t = new TrackerStageData ();
            t.first_try_date = System.DateTime.Now;
            t.first_success_date = System.DateTime.Now;
            dicStageTracker.Add (stage, t);
        }
        t.cur_success_cnt ++;
        // The fail streak moves into cur_fail_cnt_before_success and is reset; e.g. two StageFail
        // calls followed by a success leave cur_fail_cnt_before_success 2, cur_fail_cnt 0 and
        // cur_success_cnt 1.
        t.cur_fail_cnt_before_success = t.cur_fail_cnt;
        t.cur_fail_cnt = 0;
        t.total_success_cnt ++;
        SaveStageTrackingData ();
    }

    public void StageFail(int stage) {
        if (dicStageTracker == null) {
            dicStageTracker = new Dictionary<int, TrackerStageData> ();
        }
        TrackerStageData t = null;
        if (dicStageTracker.ContainsKey (stage)) {
            t = dicStageTracker[stage];
        }
        else {
            t= new TrackerStageData ();
            t.first_try_date = System.DateTime.Now;
            dicStageTracker.Add(stage, t);
        }
        // A failure ends the success streak and lengthens the fail streak; the totals only grow.
        t.cur_success_cnt = 0;
        t.cur_fail_cnt ++;
        t.total_fail_cnt ++;
        SaveStageTrackingData ();
    }

    public void StageStart(int stage) {
        if (dicStageTracker == null) {
            dicStageTracker = new Dictionary<int, TrackerStageData> ();
        }
        TrackerStageData t = null;
        if (dicStageTracker.ContainsKey (stage)) {
            t = dicStageTracker[stage];
            // Once a first try date exists, the method returns without saving, so repeated starts
            // cause no disk write.
            if (DateTime.Compare (t.first_try_date, DateTime.MinValue) != 0) {
                return;
            }
            t.first_try_date = System.DateTime.Now;
        }
        else {
            t = new TrackerStageData ();
            t.first_try_date = System.DateTime.Now;
            dicStageTracker.Add (stage, t);
        }
        SaveStageTrackingData ();
    }

    public void InstallDate() {
        if (dicAppTracker == null) {
            dicAppTracker = new Dictionary<string, object>();
        }

        // The install date is written only once; later calls leave the stored value alone.
        if (dicAppTracker.ContainsKey (KEY_INSTALL_DATE)) {
            return;
        }
        dicAppTracker.Add (KEY_INSTALL_DATE, System.DateTime.Now);
        SaveAppTrackingData ();
    }

    public void PayUser() {
        if (dicAppTracker == null) {
            dicAppTracker = new Dictionary<string, object>();
        }

        // Like the install date, the first payment time is kept and never overwritten.
        if (dicAppTracker.ContainsKey (KEY_PAY_USER)) {
            return;
        }
        dicAppTracker.Add (KEY_PAY_USER, System.DateTime.Now);
        SaveAppTrackingData ();
    }

    public void BuyIap(string sku) {
        if (dicIapTracker == null) {
            dicIapTracker = new Dictionary<string, TrackerIapData>();
        }
        TrackerIapData t = null;
        if (dicIapTracker.ContainsKey (sku)) {
            t = dicIapTracker[sku];
            // Both dates are filled only while still at DateTime.MinValue, so a later purchase
            // changes only total_buy_cnt.
            if (DateTime.Compare (t.first_buy_date, DateTime.MinValue) == 0) {
                t.first_buy_date = System.DateTime.Now;
            }
            if (DateTime.Compare (t.last_buy_date, DateTime.MinValue) == 0) {
                t.last_buy_date = System.DateTime.Now;
            }
        }
        else {
            t = new TrackerIapData ();
            t.first_buy_date = System.DateTime.Now;
            t.last_buy_date = System.DateTime.Now;
            dicIapTracker.Add(sku, t);
        }
        t.total_buy_cnt ++;
        SaveIapTrackingData ();
    }

    /// <summary>
    /// Returns null if the dictionary was never created or the stage has no entry yet.
    /// </summary>
    public TrackerStageData GetStageTrackingData(int stageIndex) {
        if (dicStageTracker == null) {
            return null;
        }
        if (!dicStageTracker.ContainsKey (stageIndex)) {
            return null;
        }
        return dicStageTracker[stageIndex];
    }

    public DateTime GetInstallDate() {
        if (dicAppTracker == null) {
            return System.DateTime.Now;
        }
        if (dicAppTracker.ContainsKey (KEY_INSTALL_DATE)) {
            Debug.Log ("[INSTALL DATE] : " + dicAppTracker[KEY_INSTALL_DATE].ToString());
            object converting = dicAppTracker[KEY_INSTALL_DATE];
            // Going through ToString and Convert.ToDateTime parses text with the current culture,
            // so this accepts a stored DateTime or a date string in that culture's format.
            DateTime installDateTime = System.Convert.ToDateTime(converting.ToString());
            return installDateTime;
        }
        // Without a stored date, the current time is returned instead.
        return System.DateTime.Now;
    }
}
