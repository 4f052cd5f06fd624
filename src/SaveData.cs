/*
 * Serializable progress snapshot that DataController stores in PlayerPrefs as JSON.
 */
using UnityEngine;


[System.Serializable]
public class SaveData
{
    public bool[] mapCompleted = new bool[50];
    public bool tutorialShowed;
    public bool adsTurnedOff;
    public int showAdAfterHours;
}
