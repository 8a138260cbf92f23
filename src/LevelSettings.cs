/*
 * Holds per-level tuning for a map: accident and car limits, goals, tension and vehicle speed
 * ranges. The Serializable attribute lets these fields be edited in the Unity inspector. Three
 * loaders copy balance values from mode-specific serialized records, and each one turns a base
 * speed and a shared delta into a (min, max) Vector2 for every vehicle kind. Per-way spawn
 * settings live in WaysTraffic, which LoadWayTraffic fills from a WaySerialized record chosen by
 * its way index. WaySerialized is the flat record form of one way's traffic, tagged with level and
 * way numbers.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelSettings
{
    public GameObject map;
    public GameObject waysContainer;
    public int maxAccidents = 20;
    public int timeGoal = 180;
    public int trafficGoal = 50;
    public int tensionThreshold = 10;
    public int tensionDelta = 1;
    public int tensionMax = 100;
    public int maxCarsOnLevel = 30;
    /// <summary>
    /// Each speed range keeps its minimum in x and its maximum in y; the loaders set x to the base
    /// speed minus the delta.
    /// </summary>
    public Vector2 carSpeed = new Vector2(1, 2);
    public Vector2 busSpeed = new Vector2(1, 2);
    public Vector2 trailerSpeed = new Vector2(1, 2);
    public Vector2 truckSpeed = new Vector2(1, 2);
    public Vector2 tramSpeed = new Vector2(1, 2);
    public List<Way> ways = new List<Way>();
    public List<WaysTraffic> waysTraffic = new List<WaysTraffic>();

    public void LoadRushHourBalance(LevelRushHourSerialized lvl)
    {
        maxAccidents = lvl.maxAccidents;
        maxCarsOnLevel = lvl.maxCarsOnLevel;
        trafficGoal = lvl.carsGoal;

        // Example: carSpeed 5 with speedDelta 1 gives carSpeed (4, 5).
        carSpeed.x = lvl.carSpeed - lvl.speedDelta;
        carSpeed.y = lvl.carSpeed;
        busSpeed.x = lvl.busSpeed - lvl.speedDelta;
        busSpeed.y = lvl.busSpeed;
        trailerSpeed.x = lvl.trailerSpeed - lvl.speedDelta;
        trailerSpeed.y = lvl.trailerSpeed;
        truckSpeed.x = lvl.truckSpeed - lvl.speedDelta;
        truckSpeed.y = lvl.truckSpeed;
        tramSpeed.x = lvl.tramSpeed - lvl.speedDelta;
        tramSpeed.y = lvl.tramSpeed;

        tensionThreshold = lvl.tensionThreshold;
        tensionDelta = lvl.tensionDelta;
        tensionMax = lvl.tensionMax;
    }
    /// <summary>
    /// Unlike LoadRushHourBalance, this also sets timeGoal but leaves the three tension fields at
    /// their current values.
    /// </summary>
    public void LoadTimeModeBalance(LevelTimeModeSerialized lvl)
    {
        maxAccidents = lvl.maxAccidents;
        maxCarsOnLevel = lvl.maxCarsOnLevel;
        timeGoal = lvl.timeGoal;
        trafficGoal = lvl.carsGoal;

        carSpeed.x = lvl.carSpeed - lvl.speedDelta;
        carSpeed.y = lvl.carSpeed;
        busSpeed.x = lvl.busSpeed - lvl.speedDelta;
        busSpeed.y = lvl.busSpeed;
        trailerSpeed.x = lvl.trailerSpeed - lvl.speedDelta;
        trailerSpeed.y = lvl.trailerSpeed;
        truckSpeed.x = lvl.truckSpeed - lvl.speedDelta;
        truckSpeed.y = lvl.truckSpeed;
        tramSpeed.x = lvl.tramSpeed - lvl.speedDelta;
        tramSpeed.y = lvl.tramSpeed;
        
    }
    /// <summary>
    /// Loads only the accident limit, the car limit and the speeds; timeGoal, trafficGoal and the
    /// tension fields keep their current values.
    /// </summary>
    public void LoadUnlimitedBalance(LevelUnlimitedeSerialized lvl)
    {
        maxAccidents = lvl.maxAccidents;
        maxCarsOnLevel = lvl.maxCarsOnLevel;

        carSpeed.x = lvl.carSpeed - lvl.speedDelta;
        carSpeed.y = lvl.carSpeed;
        busSpeed.x = lvl.busSpeed - lvl.speedDelta;
        busSpeed.y = lvl.busSpeed;
        trailerSpeed.x = lvl.trailerSpeed - lvl.speedDelta;
        trailerSpeed.y = lvl.trailerSpeed;
        truckSpeed.x = lvl.truckSpeed - lvl.speedDelta;
        truckSpeed.y = lvl.truckSpeed;
        tramSpeed.x = lvl.tramSpeed - lvl.speedDelta;
        tramSpeed.y = lvl.tramSpeed;
    }

    /// <summary>
    /// way.way serves directly as an index into waysTraffic, so it must lie in 0..Count-1 or the
    /// list indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public void LoadWayTraffic(WaySerialized way)
    {
        waysTraffic[way.way].LoadWayTraffic(way);
    }
}
[System.Serializable]
public class WaysTraffic
{
    public int carsCount;
    public int busesCount;
    public int trailersCount;
    public int trucksCount;
    public int tramsCount;
    /// <summary>
    /// Way draws each wait between spawns from the range between x and y, and waits startDelay
    /// before its first spawn.
    /// </summary>
    public Vector2 spawnTime = new Vector2(1, 2);
    public float startDelay = 5f;

    public void LoadWayTraffic(WaySerialized way)
    {
        carsCount = way.carsCount;
        busesCount = way.busesCount;
        trailersCount = way.trailersCount;
        trucksCount = way.trucksCount;
        tramsCount = way.tramsCount;

        startDelay = way.startDelay;
        
        // The integer minimum and maximum spawn times become the float x and y bounds.
        spawnTime.x = way.minSpawnTime;
        spawnTime.y = way.maxSpawnTime;
    }
    
}

[System.Serializable]
public class WaySerialized
{
    public int level;
    public int way;
    
    public int carsCount;
    public int busesCount;
    public int trailersCount;
    public int trucksCount;
    public int tramsCount;
    
    public int minSpawnTime;
    public int maxSpawnTime;
    public int startDelay;

    /// <summary>
    /// Example output: level:1 way:0 counters:[3,1,0,0,0] spawnTime:[2,4] startDelay:5.
    /// </summary>
    public override string ToString()
    {
        return
            "level:" + level + 
		" way:" + way + 
		" counters:[" + carsCount + "," + busesCount + "," + trailersCount + "," + trucksCount + "," + tramsCount +
		"] spawnTime:[" + minSpawnTime + "," + maxSpawnTime + "] startDelay:" + startDelay;
    }
}
