/*
 * Runs one level. StartGame clears the previous level's cars, loads the saved level index, applies
 * balance data and shows that map, then resets the counters and starts spawning on each way. The
 * counter properties write straight to the HUD, so each assignment refreshes the display. Cars
 * report through the three callbacks passed to StartMove, and accidents and goals count only while
 * the static isStarted flag is set. The mode decides which counter wins or loses, while Update
 * advances the clock, the rush-hour tension and, in endless mode, the periodic Show call.
 */
using LANRIDOR;

using UnityEngine;

using System.Collections.Generic;

public class Game : MonoBehaviour {
    LevelSettings levelSettings = null;
    List<Way> ways;

    List<Car> cars = new List<Car>();
    public static GameMode mode = GameMode.TRAFFIC;
    
    static bool _isStarted = false;
    public static bool isStarted {
        get {
            return _isStarted;
        }
    }
    static bool _isPause = false;
    public static bool isPause {
        set {
            _isPause = value;
        }
        get {
            return _isPause;
        }

    }

    /// <summary>
    /// TIME mode shows a countdown and other modes show elapsed time. With a goal of 120 and 75.4 s
    /// elapsed, the countdown reads 0:44 and the elapsed clock reads 1:15.
    /// </summary>
    private float _levelTime;
    public float levelTime {
        get { return _levelTime; }
        set {
            _levelTime = value;
            if (levelSettings != null) {
                int min = (int)(levelSettings.timeGoal - _levelTime) / 60;
                int sec = (int)(levelSettings.timeGoal - _levelTime) % 60;
                if (mode != GameMode.TIME) {
                    min = (int)(_levelTime) / 60;
                    sec = (int)(_levelTime) % 60;
                }
                GameManager.Instance.TimeInfo.text.text = string.Format("{0:0}:{1:00}", min, sec);
            }else GameManager.Instance.TimeInfo.text.text =  "0:00";
            UIController.Instance.SetTime(GameManager.Instance.TimeInfo.text.text);
        }
    }

    public static int currentLevel = 5;

    private float _tension;
    public float tension {
        get { return _tension; }
        set {
            _tension = value;
            // Fill is tension over its maximum, capped at 1. It needs levelSettings, which
            // InitLevel sets before StartLevel first assigns tension.
            GameManager.Instance.TensionBar.FillAmount = Mathf.Min(_tension / levelSettings.tensionMax, 1);
        }
    }

    private int _trafficCount;
    public int trafficCount {
        get { return _trafficCount; }
        set {
            _trafficCount = value;
            if (levelSettings != null) {
                if (mode != GameMode.ENDLESS) {
                    GameManager.Instance.CarsInfo.text.text = string.Format("{0} / {1}", _trafficCount, levelSettings.trafficGoal);
                }else  GameManager.Instance.CarsInfo.text.text = string.Format("{0}", _trafficCount);
            }else GameManager.Instance.CarsInfo.text.text = (mode == GameMode.TRAFFIC)?"0 / 0":"0 ("+cars.Count+")";
            UIController.Instance.SetCars(GameManager.Instance.CarsInfo.text.text);
        }
    }
    int currentTime;
    int lastShowTime = -1;

    
    private int _accidentsCount;
    public int accidentsCount {
        get { return _accidentsCount; }
        set {
            _accidentsCount = value;
            if (levelSettings != null) {
                // The bar shows the share of accidents still allowed: 2 of 5 gives 0.6.
                GameManager.Instance.AccidentsBar.FillAmount = (float)(levelSettings.maxAccidents - _accidentsCount) / levelSettings.maxAccidents;
                GameManager.Instance.AccidentInfo.text.text = string.Format("{0} / {1}",  _accidentsCount, levelSettings.maxAccidents);
            } else {
                GameManager.Instance.AccidentsBar.FillAmount = 1f;
                GameManager.Instance.AccidentInfo.text.text = string.Empty;
            }
        }
    }


    // Use this for initialization
    void Start() {
    }
    public void StartGame() {
        InitLevel();
        StartLevel();
    }

    private void InitLevel() {
        RemoveLevel();
        cars = new List<Car>();
        GameManager.Instance.AccidentsBar.gameObject.SetActive(mode != GameMode.ENDLESS);
        // The saved value is shifted down by one and floored at 0, so a missing key (read as 0)
        // and a saved 1 both select the first level.
        currentLevel = Mathf.Max(PlayerPrefs.GetInt ("levelCurrent")-1,0);
        // Balance overrides are applied before levelSettings is read, so the level starts with
        // them.
        GameManager.Instance.levelManager.UpdateBalance(currentLevel);
        GameManager.Instance.levelManager.ShowMap(currentLevel);
        levelSettings = GameManager.Instance.levelManager.levels[currentLevel];
        ways = levelSettings.ways;
    }

    private void RemoveLevel() {
        //remove cars from level
        for (int i = cars.Count - 1; i >= 0; --i) {
            // Iterates backwards because Remove calls OnCarRemove, which takes the car out of this
            // list during the loop.
            cars[i].Remove();
        };
    }

    private void StartLevel() {
        // Counters are reset through their setters, so the HUD is redrawn before any car spawns.
        accidentsCount = 0;
        levelTime = 0;
        trafficCount = 0;
        tension = 0;
        InitWaypoints();
        StartTraffic();

    }

    private void InitWaypoints() {
        for (var i = 0; i < ways.Count; i++) {
            ways[i].InitWaypoints();
        }
    }

    private void StartTraffic() {
        _isStarted = true;
        for (var i = 0; i < ways.Count; i++) {
            // waysTraffic is indexed in parallel with ways: one traffic setting per way.
            ways[i].StartSpawn(levelSettings.waysTraffic[i], OnCarSpawn);
        }

    }

    private void StopGame() {
        _isStarted = false;
    }

    private void OnCarSpawn(Way way, CarType carType) {
        // Spawn requests beyond maxCarsOnLevel are dropped, not queued.
        if (cars.Count < levelSettings.maxCarsOnLevel) {

            Car car = GameManager.Instance.carManager.GetCar(carType, way, levelSettings);

            cars.Add(car);
            car.StartMove(OnCarAccident, OnCarGoal, OnCarRemove);
        }

    }

    private void OnCarAccident(Car car) {
        // Once the level is won or lost, accidents and goals from cars still driving are ignored.
        if (isStarted) {
            accidentsCount++;
            GameManager.Instance.accidentSound.Play();
            // Endless mode counts accidents but never loses on them.
            if (accidentsCount >= levelSettings.maxAccidents && mode != GameMode.ENDLESS) {
                LoseLevel();
            }
        }
    }

    private void OnCarGoal(Car car) {
        if (isStarted) {
            trafficCount++;
            if (mode != GameMode.ENDLESS && trafficCount >= levelSettings.trafficGoal) {
                WinLevel();
            }
        }
    }

    private void OnCarRemove(Car car) {
        // Runs whether or not the level is live, keeping the list in step for the car cap and the
        // tension test.
        cars.Remove(car);
    }
    
    void Update() {
        if (isStarted) {
            levelTime += Time.deltaTime;

            // Tension grows only in rush-hour mode while the car count is at or above the
            // threshold, and nothing here lowers it. With a delta of 2 and a maximum of 10, five
            // seconds of congestion lose the level.
            if (mode == GameMode.TRAFFIC && cars.Count >= levelSettings.tensionThreshold) {
                tension += Time.deltaTime * levelSettings.tensionDelta;
                if (tension >= levelSettings.tensionMax) {
                    LoseLevel();
                }
            }

            if (mode == GameMode.ENDLESS) {
                ShowAdsOnTimer();
            }

            // Time mode loses when the clock reaches the goal; reaching the traffic goal first
            // wins through OnCarGoal.
            if (mode == GameMode.TIME && levelTime >= levelSettings.timeGoal ) {
                LoseLevel();
            }

        }
    }
    private void ShowAdsOnTimer() {
        currentTime = (int)(levelTime);

        // Fires once per 150 whole seconds of level time; lastShowTime keeps the many frames
        // within that second from repeating it.
        if ((currentTime > 0) &&
        (currentTime != lastShowTime) &&
        (currentTime % 150 == 0)
        ) {
            lastShowTime = currentTime;
            GBNHZshow.Instance.Show("missiontrigger1");
        }
    }

    private void WinLevel() {
        StopGame();
        // Stars rate the remaining time against half the goal. With a goal of 100, finishing at 40
        // s gives 60/50 = 1.2 and three stars; at 60 s two, at 70 s one, at 80 s none.
        int stars = GetStars(levelSettings.timeGoal - levelTime, levelSettings.timeGoal * 0.5f);
        GameManager.Instance.Win(stars);

    }

    private int GetStars(float value, float goalValue) {
        var star = value / goalValue;
        if (star >= 0.9f) return 3;
        if (star >= 0.7f) return 2;
        if (star >= 0.5f) return 1;
        return 0;
    }

    private void LoseLevel() {
        StopGame();
        
        GameManager.Instance.Lose();
    }
}
