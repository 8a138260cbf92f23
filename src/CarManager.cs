/*
 * Builds a vehicle for a spawn request: it picks a prefab and a speed for the requested type,
 * instantiates the prefab and attaches a fresh Car with the way and the accident icon. Trams get
 * two extra tram copies as child wagons, and trailers get a matching tail, all handed to
 * SetWagons. The caller still has to run StartMove.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarManager : MonoBehaviour {
    public GameObject accidentIcon;
    public List<GameObject> cars = new List<GameObject>();
    public List<GameObject> buses = new List<GameObject>();
    public List<GameObject> trucks = new List<GameObject>();
    public List<GameObject> trailerHeads = new List<GameObject>();
    public List<GameObject> trailerTails = new List<GameObject>();
    public List<GameObject> trams = new List<GameObject>();

    /// <summary>
    /// Speeds are drawn from the level's per-type ranges, with x as the lower and y as the upper
    /// bound; a range of 2..4 may give 3.1.
    /// </summary>
    public Car GetCar(CarType carType, Way way, LevelSettings levelSettings) {
        GameObject prefab = null;
        GameObject tailPrefab = null;
        float speed = 1f;
        switch (carType) {
            case CarType.CAR:
                prefab = cars[UnityEngine.Random.Range(0, cars.Count)];
                speed = UnityEngine.Random.Range(levelSettings.carSpeed.x, levelSettings.carSpeed.y);
                break;
            case CarType.BUS:
                prefab = buses[UnityEngine.Random.Range(0, buses.Count)];
                speed = UnityEngine.Random.Range(levelSettings.busSpeed.x, levelSettings.busSpeed.y);
                break;
            case CarType.TRAILER:
                // One index serves both lists, so head and tail prefabs must stay in the same
                // order and the tail list must be at least as long.
                int index = UnityEngine.Random.Range(0, trailerHeads.Count);
                prefab = trailerHeads[index];
                tailPrefab = trailerTails[index];
                speed = UnityEngine.Random.Range(levelSettings.trailerSpeed.x, levelSettings.trailerSpeed.y);
                break;
            case CarType.TRAM:
                // Trams always use the first tram prefab, for the engine and both wagons.
                prefab = trams[0];
                speed = UnityEngine.Random.Range(levelSettings.tramSpeed.x, levelSettings.tramSpeed.y);
                break;
            case CarType.TRUCK:
                prefab = trucks[UnityEngine.Random.Range(0, trucks.Count)];
                speed = UnityEngine.Random.Range(levelSettings.truckSpeed.x, levelSettings.truckSpeed.y);
                break;
        }
        GameObject instance = GameObject.Instantiate(prefab);
        // The Car is added at runtime, so each prefab must carry the BoxCollider and Rigidbody
        // that StartMove fetches.
        Car car = instance.AddComponent(typeof(Car)) as Car;
        car.speed = speed;
        car.way = way;
        car.accidentIcon = accidentIcon;
        if (carType == CarType.TRAM) {
            GameObject wagon1 = GameObject.Instantiate(trams[0]);
            wagon1.transform.parent = instance.transform;
            GameObject wagon2 = GameObject.Instantiate(trams[0]);
            wagon2.transform.parent = instance.transform;
            car.SetWagons(wagon1, wagon2);
        }
        if (carType == CarType.TRAILER) {
            // The tail follows its head as the tram's wagons do.
            GameObject tail = GameObject.Instantiate(tailPrefab);
            tail.transform.parent = instance.transform;
            car.SetWagons(tail, null);
        }
        return car;
    }

    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
