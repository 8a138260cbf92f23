/*
 * Spawns vehicles along one route at random intervals and draws the route's waypoints in the
 * editor. StartSpawn stores the WaysTraffic settings and the callback, builds a shuffled list with
 * one CarType entry for each configured vehicle, and waits traffic.startDelay before the first
 * spawn. Update advances a timer only while both this way and Game report started. Each time the
 * timer runs out, it hands the next vehicle type to the callback and picks a fresh interval from
 * traffic.spawnTime. When the list runs out, it is reshuffled and reused from the start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Way: MonoBehaviour
{
    public delegate void SpawnDelegate(Way way, CarType carType);
    bool _isStarted = false;
    public List<Waypoint> waypoints = new List<Waypoint>();
    SpawnDelegate spawnDelegate;

    float currentTime;
    float spawnTime;

    WaysTraffic traffic;
    int spawnedCarsCount;

    List<CarType> cars;

    void Start()
    {
    }

    public bool isStarted
    {
        // Spawning runs only while both the local flag and Game.isStarted are true.
        get { return _isStarted && Game.isStarted;}
    }
    
    /// <summary>
    /// Must be called before Update can spawn, because it sets traffic and cars; the traffic field
    /// is stored first because GenerateTraffic reads it.
    /// </summary>
    public void StartSpawn(WaysTraffic traffic, SpawnDelegate spawnDelegate)
    {
        
        this.traffic = traffic;
        this.spawnDelegate = spawnDelegate;
        GenerateTraffic();
        currentTime = 0f;
        spawnTime =  traffic.startDelay;
        _isStarted = true;
    }

    public void StopSpawn()
    {
        _isStarted = false;
    }

    void Update()
    {
        if (isStarted)
        {
            currentTime += Time.deltaTime;
            if (currentTime >= spawnTime)
            {
                // Subtracting instead of resetting to zero carries any overshoot into the next
                // interval; for example, a time of 5.3 against a spawnTime of 5 leaves 0.3.
                currentTime = currentTime - spawnTime;
                // The float form of Random.Range includes both bounds, so each later wait lies in
                // [x, y].
                spawnTime = Random.Range(traffic.spawnTime.x, traffic.spawnTime.y);
                SpawnCar();
            }
        }
    }
    void OnDrawGizmos()
    {
        for (int i = 0; i < waypoints.Count; i++)
        {
            Gizmos.color = GetWaypointColor(waypoints[i]);
            Gizmos.DrawSphere(waypoints[i].transform.position, 3);

            // The last waypoint gets only a sphere; the link to the next waypoint is skipped after
            // a FINAL waypoint, while turn links are still drawn.
            if (i < waypoints.Count - 1)
            {
                if (waypoints[i].type != WayPointType.FINAL)
                {
                    Gizmos.color = GetLineColor(waypoints[i + 1]);
                    Gizmos.DrawLine(waypoints[i].transform.position, waypoints[i + 1].transform.position);
                }
                if (waypoints[i].leftTurn != null)
                {
                    Gizmos.color = GetLineColor(waypoints[i].leftTurn);
                    Gizmos.DrawLine(waypoints[i].transform.position, waypoints[i].leftTurn.transform.position);
                }
                if (waypoints[i].rightTurn != null)
                {
                    Gizmos.color = GetLineColor(waypoints[i].rightTurn);
                    Gizmos.DrawLine(waypoints[i].transform.position, waypoints[i].rightTurn.transform.position);
                }
            }
        }
    }
    
    /// <summary>
    /// NORMAL waypoints fall through to the default green.
    /// </summary>
    Color GetWaypointColor(Waypoint waypoint)
    {
        switch (waypoint.type)
        {
            case WayPointType.START:
                return Color.white;
            case WayPointType.FINAL:
                return Color.gray;
            case WayPointType.GOAL:
                return Color.blue;
            case WayPointType.STOP_LINE:
                return Color.yellow;
            case WayPointType.CROSS:
                return Color.red;
            default:
                return Color.green;
        }
    }

    /// <summary>
    /// A line is red only when it leads into a CROSS waypoint.
    /// </summary>
    Color GetLineColor(Waypoint waypoint)
    {
        switch (waypoint.type)
        {
            case WayPointType.CROSS:
                return Color.red;
            default:
                return Color.green;
        }
    }

    void SpawnCar()
    {
        // At least one vehicle must be configured; when all counts are zero, indexing the empty
        // list throws.
        CarType car = cars[spawnedCarsCount];
        spawnedCarsCount++;
        // Reshuffles once the last entry is taken, so each round spawns every listed vehicle once,
        // in a new order, before repeating.
        if(spawnedCarsCount >= cars.Count)
        {
            RefreshTraffic();
        }
        spawnDelegate(this, car);
        
    }
    /// <summary>
    /// Runs Init on every waypoint, in list order.
    /// </summary>
    internal void InitWaypoints()
    {
        for (int i = 0; i < waypoints.Count; i++)
        {
            waypoints[i].Init();
        }
    }
    /// <summary>
    /// Example: 2 cars and 1 bus give [CAR, CAR, BUS] before shuffling.
    /// </summary>
    public void GenerateTraffic()
    {
        cars = new List<CarType>();
        
        for(int i = 0; i < traffic.carsCount; i++)
        {
            cars.Add(CarType.CAR);
        }
        for (int i = 0; i < traffic.busesCount; i++)
        {
            cars.Add(CarType.BUS);
        }
        for (int i = 0; i < traffic.trailersCount; i++)
        {
            cars.Add(CarType.TRAILER);
        }
        for (int i = 0; i < traffic.trucksCount; i++)
        {
            cars.Add(CarType.TRUCK);
        }
        for (int i = 0; i < traffic.tramsCount; i++)
        {
            cars.Add(CarType.TRAM);
        }
        RefreshTraffic();
    }

    void RefreshTraffic()
    {
        spawnedCarsCount = 0;
        Unsort(cars);
    }
    /// <summary>
    /// Logs the list on one line, with a space before each entry.
    /// </summary>
    void Show(List<CarType> list)
    {
        string text = string.Empty;
        for(int i = 0; i < list.Count; i++)
        {
            text += " " + list[i];
        }
        
        Debug.Log(text);
    }

    /// <summary>
    /// Makes Count swaps between random pairs of positions (the integer form of Random.Range
    /// excludes the upper bound, so indices stay in range); a pair drawn as the same index is
    /// skipped.
    /// </summary>
    void Unsort(List<CarType> list)
    {
        for(int i = 0; i< list.Count; i++)
        {
            int first = Random.Range(0, list.Count);
            int second = Random.Range(0, list.Count);
            if (first != second)
            {
                CarType temp = list[first];
                list[first] = list[second];
                list[second] = temp;
            }
        }
    }

}
