/*
 * Keeps the game's lasting state in one object that survives scene loads: unlocked maps, the
 * tutorial flag and ad settings. On Start it restores that state from JSON stored under the
 * PlayerPrefs key "saveData", or resets and saves fresh progress when the key is absent, then
 * loads the first scene. SaveData copies the live fields into saveData before serializing, and
 * LoadData copies them back. Ads are throttled by comparing the time since the last ad with an
 * hour count that ad results change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;

[System.Serializable]
public class DataController : MonoBehaviour
{
    public static DataController Instance;
    public SaveData saveData;

    public string firstLoadedSceneName;
    public int mapIndex;
    public SnakeData[] snakeData;

    [HideInInspector]
    public bool tutorialShowed;
    [HideInInspector]
    public bool[] mapCompleted = new bool[50];
    [HideInInspector]
    public Vector3 mapCameraPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 mapCameraRotation = Vector3.zero;
    [HideInInspector]
    public SnakeData currentSnakeData;

    public bool adsTurnedOff;
    DateTime lastAdWatchedTime; 
    int showAdAfterHours = 1;

    //Awake is always called before any Start functions
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("saveData"))
        {
            LoadData();
        }    
        else 
        {
            ResetProgress();
        }

        // The last-ad time is not saved, so each launch restarts the countdown and the ad panel
        // waits showAdAfterHours from startup.
        lastAdWatchedTime = DateTime.Now;

        Screen.orientation = ScreenOrientation.Portrait;
        // The object and its fields outlive the scene load that follows, which is how later scenes
        // reach the same state through Instance.
        DontDestroyOnLoad(gameObject);

        SceneManager.LoadScene(firstLoadedSceneName);
    }

    public void ResetProgress()
    {
        for(int i=0; i < mapCompleted.Length; i++){
            mapCompleted[i] = false;
        }

        // Map 0 stays unlocked after a reset, so there is always a playable level.
        mapCompleted[0] = true;

        tutorialShowed = false;

        // Saving right away means the next launch finds the key and loads instead of resetting
        // again.
        SaveData();
    }

    #region Other
    public void ShowAd(bool skippable)
    {
        // Skippable ads use the "video" placement and unskippable ones use "rewardedVideo". Both
        // report to HandleAdResult, and nothing is shown while the ad service is not ready.
        if (skippable)
        {
            ShowSkippableAd();
        }
        else ShowUnskippableAd();
    }


    void ShowSkippableAd()
    {
        if(Advertisement.IsReady())
        {
            var options = new ShowOptions {resultCallback = HandleAdResult};
            Advertisement.Show("video", options);
        }
    }

    void ShowUnskippableAd()
    {
        if(Advertisement.IsReady())
        {
            var options = new ShowOptions {resultCallback = HandleAdResult};
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            // A finished ad delays the next panel by 6 hours and a skipped ad by 1 hour. A failed
            // ad leaves the timer unchanged.
            case ShowResult.Finished:
                lastAdWatchedTime = DateTime.Now;
                showAdAfterHours = 6;
                break;
            case ShowResult.Skipped:
                lastAdWatchedTime = DateTime.Now;
                showAdAfterHours = 1;
                break;
            case ShowResult.Failed:
                break;

        }
    }

    public void RemoveAds()
    {
        adsTurnedOff = true;
    }

    public bool CanShowAdPanel()
    {
        if (!adsTurnedOff)
        {
            TimeSpan span = DateTime.Now.Subtract(lastAdWatchedTime);
            // Example: 30 minutes after a skip, 0.5 < 1, so the method returns false; once an hour
            // has passed, it returns true.
            if (span.TotalHours >= showAdAfterHours)
            {
               return true;
            }

        }
        return false;
    }
    #endregion

    #region Save/Load
    
    public void SaveData()
    {
        saveData.mapCompleted = mapCompleted;
        saveData.adsTurnedOff = adsTurnedOff;
        saveData.tutorialShowed = tutorialShowed;
        saveData.showAdAfterHours = showAdAfterHours;

        // The serialized saveData is what LoadData later reads back with JsonUtility.FromJson.
        PlayerPrefs.SetString("saveData", SaveToString());
    }

    public void LoadData()
    {
        string data = PlayerPrefs.GetString("saveData");
        SaveData loadedData = LoadFromString(data);

        // The loaded array replaces the 50-element default, so its length is whatever was saved.
        mapCompleted = loadedData.mapCompleted;
        adsTurnedOff = loadedData.adsTurnedOff;

        tutorialShowed = loadedData.tutorialShowed;
        showAdAfterHours = loadedData.showAdAfterHours;
    }

    string SaveToString()
    {
        return JsonUtility.ToJson(saveData);
    }

    SaveData LoadFromString(string data)
    {
        return JsonUtility.FromJson<SaveData>(data);
    }
    #endregion

    public SnakeData GetSnakeData(int index)
    {
        return snakeData[index];
    }
}
