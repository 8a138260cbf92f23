/*
 * Holds every level's settings and, when the static balance arrays are filled, overrides one
 * level's settings from them before it starts. UpdateBalance picks the array for the current
 * Game.mode, then applies every way-traffic entry tagged with that level. ShowMap keeps only the
 * chosen level's map and ways active. LevelRushHourSerialized is a plain serializable record for
 * the rush-hour array.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class LevelManager : MonoBehaviour {
    public static LevelRushHourSerialized[] levelsRushHourBalance;
    public static LevelTimeModeSerialized[] levelsTimeModeBalance;
    public static LevelUnlimitedeSerialized[] levelsUnlimitedBalance;
    public static WaySerialized[] waysTrafficBalance;
    public List<LevelSettings> levels = new List<LevelSettings>();

    public void UpdateBalance(int currentLevel) {
        switch (Game.mode) {
            case GameMode.TIME:
                if (levelsTimeModeBalance != null) {
                    // Mode arrays are indexed by level position, so they need an entry for every
                    // level index used.
                    levels[currentLevel].LoadTimeModeBalance(levelsTimeModeBalance[currentLevel]);
                }
                break;
            case GameMode.TRAFFIC:
                if (levelsRushHourBalance != null) {
                    levels[currentLevel].LoadRushHourBalance(levelsRushHourBalance[currentLevel]);
                }
                break;
            case GameMode.ENDLESS:
                if (levelsUnlimitedBalance != null) {
                    levels[currentLevel].LoadUnlimitedBalance(levelsUnlimitedBalance[currentLevel]);
                }
                break;
        }
        if (waysTrafficBalance != null) {
            for (int i = 0; i < waysTrafficBalance.Length; i++) {
                // Way entries are matched by their level field rather than by position; each match
                // is applied in array order.
                if (waysTrafficBalance[i].level == currentLevel) {
                    levels[currentLevel].LoadWayTraffic(waysTrafficBalance[i]);
                }
            }
        }
    }

    public void ShowMap(int index) {
        for (int i = 0; i < levels.Count; i++) {
            // Exactly one level's map and ways stay active; an index outside the list deactivates
            // them all.
            levels[i].map.SetActive(i == index);
            levels[i].waysContainer.SetActive(i == index);
        }
    }

    void Start() {
    }

    void Update() {
    }
}

[Serializable]
public class LevelRushHourSerialized {
    public int levelIndex;
    public int maxAccidents;
    public int maxCarsOnLevel;
    public int tensionThreshold;
    public int tensionDelta;
    public int tensionMax;
    public int carsGoal;
    public int carSpeed;
    public int busSpeed;
    public int trailerSpeed;
    public int truckSpeed;
    public int tramSpeed;
    public int speedDelta;
    /// <summary>
    /// Debug text; it leaves out the tension fields.
    /// </summary>
    public override string ToString() {
        return "levelIndex:" + levelIndex + " maxAccidents:" + maxAccidents + " maxCarsOnLevel:" + maxCarsOnLevel + " carsGoal:" + carsGoal + " speeds:[" + carSpeed + "," + busSpeed + "," + trailerSpeed + "," + truckSpeed + "," + tramSpeed + "]" + " speedDelta:" + speedDelta;
    }

}
