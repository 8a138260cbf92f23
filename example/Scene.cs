using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the editor would hold it: everything under an inactive root
/// whose fields are set before the root is activated, which wakes the scripts. Two levels, each a
/// crossroads of two ways; the maps are blank placeholders (the art isn't here).
/// </summary>
public class Scene
{
    public readonly Game game;
    public readonly GameManager manager;
    public readonly UIController ui;
    readonly Transform root;
    readonly Transform prefabs;
    readonly GameObject lightPrefab;

    public Scene()
    {
        root = Make("Scene", null, new Vector3()).transform;
        root.gameObject.SetActive(false);
        GameObject main = Make("Game", root, new Vector3());
        manager = main.AddComponent<GameManager>();
        game = main.AddComponent<Game>();
        manager.levelManager = main.AddComponent<LevelManager>();
        manager.carManager = main.AddComponent<CarManager>();
        manager.switchSound = Make("SwitchSound", root, new Vector3()).AddComponent<AudioSource>();
        manager.accidentSound = Make("AccidentSound", root, new Vector3()).AddComponent<AudioSource>();
        manager.TimeInfo = Info("TimeInfo");
        manager.CarsInfo = Info("CarsInfo");
        manager.AccidentInfo = Info("AccidentInfo");
        manager.TensionBar = Bar("TensionBar");
        manager.TensionBar.inverseFader = true;
        manager.AccidentsBar = Bar("AccidentsBar");

        ui = Make("UI", root, new Vector3()).AddComponent<UIController>();
        ui.moneyCounters = new[] { Part<Text>("Money") };
        ui.levelMoneyCounters = new[] { Part<Text>("LevelMoney") };
        ui.timeCounters = new[] { Part<Text>("Time") };
        ui.carsCounters = new[] { Part<Text>("Cars") };
        ui.fadeScreen = Part<Image>("FadeScreen");
        ui.damageFader = Part<Image>("DamageFader");
        ui.progressBar = Bar("ProgressBar");
        ui.progressBarIcon = Part<Image>("ProgressBarIcon");
        Part<AdsControl>("AdsControl");
        Part<OneAudienceUnity>("OneAudience");
        Part<OneAudienceStart>("OneAudienceStart");

        prefabs = Make("Prefabs", root, new Vector3()).transform;
        prefabs.gameObject.SetActive(false);
        CarManager cars = manager.carManager;
        cars.cars.Add(Vehicle("Car", 0.04f, "Car"));
        cars.buses.Add(Vehicle("Bus", 0.08f, "Car"));
        cars.trucks.Add(Vehicle("Truck", 0.06f, "Car"));
        cars.trailerHeads.Add(Vehicle("TrailerHead", 0.04f, "Car"));
        // A tail holds no Car, and Car reads one from every collider tagged "Car".
        cars.trailerTails.Add(Vehicle("TrailerTail", 0.03f, "Untagged"));
        cars.trams.Add(Vehicle("Tram", 0.06f, "Tram"));
        cars.accidentIcon = Make("AccidentIcon", prefabs, new Vector3());
        cars.accidentIcon.AddComponent<SpriteRenderer>();
        cars.accidentIcon.AddComponent<FadeInOut>();
        lightPrefab = Make("TrafficLight", prefabs, new Vector3());
        lightPrefab.AddComponent<TrafficLight>();
        Make("Red", lightPrefab.transform, new Vector3(0, 1, 0));
        Make("Green", lightPrefab.transform, new Vector3(0, -1, 0));

        // Level 1: cars, buses and trucks on both ways.
        LevelSettings first = Level(1, 90, 10, 12);
        AddWay(first, new Vector3(1, 0, 0), new WaysTraffic { carsCount = 3, busesCount = 1, trucksCount = 1, spawnTime = new Vector2(2, 3), startDelay = 1 });
        AddWay(first, new Vector3(0, 0, 1), new WaysTraffic { carsCount = 3, busesCount = 1, trucksCount = 1, spawnTime = new Vector2(2, 3), startDelay = 2 });
        // Level 2: the first way may turn right at the crossing; trams and trailers on the other.
        LevelSettings second = Level(2, 120, 12, 14);
        Way turning = AddWay(second, new Vector3(1, 0, 0), new WaysTraffic { carsCount = 3, busesCount = 1, trucksCount = 1, spawnTime = new Vector2(2, 3), startDelay = 1 });
        turning.waypoints[2].rightTurn = Point(turning, WayPointType.GOAL, new Vector3(8, 0, -20));
        Point(turning, WayPointType.FINAL, new Vector3(8, 0, -60));
        AddWay(second, new Vector3(0, 0, 1), new WaysTraffic { trailersCount = 2, tramsCount = 1, spawnTime = new Vector2(6, 7), startDelay = 2 });

        root.gameObject.SetActive(true);
    }

    /// <summary>
    /// The traffic light of the current level's way, once the level has started.
    /// </summary>
    public TrafficLight Light(int way)
    {
        return manager.levelManager.levels[Game.currentLevel].ways[way].waypoints.Find(w => w.type == WayPointType.STOP_LINE).trafficLight;
    }

    static GameObject Make(string name, Transform parent, Vector3 position)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = position;
        return g;
    }

    T Part<T>(string name) where T : Component
    {
        return Make(name, root, new Vector3()).AddComponent<T>();
    }

    GameText Info(string name)
    {
        GameText info = Part<GameText>(name);
        info.text = info.gameObject.AddComponent<Text>();
        return info;
    }

    /// <summary>
    /// A bar whose image's width is its full width, and a fader image that blinks.
    /// </summary>
    StatBar Bar(string name)
    {
        StatBar bar = Part<StatBar>(name);
        bar.bar = Part<Image>(name + "Fill");
        bar.bar.rectTransform.sizeDelta = new Vector2(200, 20);
        bar.fader = Part<Image>(name + "Fader");
        return bar;
    }

    /// <summary>
    /// A vehicle as an imported model: scaled 100 and turned -90 on X, so its box's y is its
    /// length (a few hundredths, 100 times that in the world).
    /// </summary>
    GameObject Vehicle(string name, float length, string tag)
    {
        GameObject g = Make(name, prefabs, new Vector3());
        g.tag = tag;
        g.transform.localScale = new Vector3(100, 100, 100);
        g.transform.rotation = Quaternion.Euler(-90, 0, 0);
        g.AddComponent<BoxCollider>().size = new Vector3(0.02f, length, 0.015f);
        g.AddComponent<Rigidbody>();
        return g;
    }

    LevelSettings Level(int number, int timeGoal, int trafficGoal, int maxCars)
    {
        LevelSettings level = new LevelSettings
        {
            map = Make("Map" + number, root, new Vector3()),
            waysContainer = Make("Ways" + number, root, new Vector3()),
            maxAccidents = 3,
            timeGoal = timeGoal,
            trafficGoal = trafficGoal,
            tensionThreshold = 10,
            tensionDelta = 2,
            maxCarsOnLevel = maxCars,
            carSpeed = new Vector2(8, 12),
            busSpeed = new Vector2(6, 8),
            truckSpeed = new Vector2(6, 9),
            trailerSpeed = new Vector2(6, 7),
            tramSpeed = new Vector2(6, 7),
        };
        manager.levelManager.levels.Add(level);
        return level;
    }

    /// <summary>
    /// A straight way along direction through the crossing at the origin.
    /// </summary>
    Way AddWay(LevelSettings level, Vector3 direction, WaysTraffic traffic)
    {
        Way way = Make("Way" + level.ways.Count, level.waysContainer.transform, new Vector3()).AddComponent<Way>();
        Point(way, WayPointType.START, direction * -60);
        Point(way, WayPointType.STOP_LINE, direction * -12);
        Point(way, WayPointType.CROSS, new Vector3());
        Point(way, WayPointType.GOAL, direction * 20);
        Point(way, WayPointType.FINAL, direction * 60);
        level.ways.Add(way);
        level.waysTraffic.Add(traffic);
        return way;
    }

    Waypoint Point(Way way, WayPointType type, Vector3 position)
    {
        GameObject g = Make(type.ToString(), way.transform, position);
        g.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        g.AddComponent<MeshRenderer>();
        Waypoint point = g.AddComponent<Waypoint>();
        point.type = type;
        point.trafficLightPrefab = lightPrefab;
        way.waypoints.Add(point);
        return point;
    }
}
