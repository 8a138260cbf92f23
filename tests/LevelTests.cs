/*
 * Runs whole levels of the traffic game on the engine loop and checks what the player sees and
 * what is scored. The constructor clears the shared engine state and seeds Random with 1 before
 * building the Scene, so every test sees the same spawn sequence, and the exact names and counts
 * asserted depend on that seed. Each test sets Game.mode and the level, calls StartGame, taps
 * lights with OnMouseDown, then steps 0.02-second frames through ScriptTests.Play or PlayUntil. It
 * reads Game's private vehicle list through Cars.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The level's jobs, through the scripts as the example's scene joins them.
/// </summary>
public class LevelTests
{
    readonly Scene scene;

    public LevelTests()
    {
        // xUnit builds a new instance for each test, so this runs before every test, before the
        // Scene creates its objects.
        EngineLoop.Reset();
        UnityEngine.Random.InitState(1);
        scene = new Scene();
    }

    List<Car> Cars
    {
        // Game keeps its vehicles in a private field named cars; GetField returns null if that
        // field is renamed, and then every use of Cars throws NullReferenceException.
        get { return (List<Car>)typeof(Game).GetField("cars", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.game); }
    }

    /// <summary>
    /// Starts the level as the menu does, then taps the given lights to red.
    /// </summary>
    void Start(GameMode mode, int level, params int[] redLights)
    {
        // Both are set before StartGame is called; Game.mode is static, so each test sets it
        // itself.
        Game.mode = mode;
        PlayerPrefs.SetInt("levelCurrent", level);
        scene.game.StartGame();
        foreach (int light in redLights)
        {
            // A tap toggles the light: a tapped light shows its child 0, and tapping it again
            // releases the held queue.
            scene.Light(light).gameObject.SendMessage("OnMouseDown");
        }
    }

    /// <summary>
    /// Steps until the condition holds; false when it doesn't within the seconds.
    /// </summary>
    static bool PlayUntil(Func<bool> condition, float seconds)
    {
        // Runs seconds × 50 frames of 0.02 s, so 60 s gives 3000. The condition is checked only
        // after a step, and unlike Play the count is not rounded.
        for (int i = 0; i < seconds * 50; i++)
        {
            EngineLoop.Step(0.02f);
            if (condition())
            {
                return true;
            }
        }
        return false;
    }

    [Fact]
    public void StartingALevelShowsOnlyItsMapAndItsHud()
    {
        Start(GameMode.TIME, 2);
        Assert.Equal("2:00", scene.manager.TimeInfo.text.text);
        Assert.Equal("0 / 12", scene.manager.CarsInfo.text.text);
        Assert.Equal("0 / 3", scene.manager.AccidentInfo.text.text);
        EngineLoop.Step(0.02f);
        List<LevelSettings> levels = scene.manager.levelManager.levels;
        Assert.Equal(new[] { false, true }, levels.Select(l => l.map.activeInHierarchy && l.waysContainer.activeInHierarchy));
        Assert.False(levels[0].waysContainer.activeInHierarchy);
        foreach (Way way in levels[1].ways)
        {
            Waypoint stop = way.waypoints.Find(w => w.type == WayPointType.STOP_LINE);
            // Each stop-line light sits 7 units above its waypoint, with child 1 shown and child 0
            // hidden before any tap.
            Assert.Equal(stop.transform.position + new Vector3(0, 7, 0), stop.trafficLight.transform.position);
            Assert.True(stop.trafficLight.transform.GetChild(1).gameObject.activeSelf);
            Assert.False(stop.trafficLight.transform.GetChild(0).gameObject.activeSelf);
        }
    }

    [Fact]
    public void VehiclesSpawnInTheWaysMixFollowItAndCountAtTheGoal()
    {
        Start(GameMode.ENDLESS, 1, 1);
        Way first = scene.manager.levelManager.levels[0].ways[0];
        ScriptTests.Play(0.9f);
        Assert.Empty(Cars);
        List<Car> spawned = new List<Car>();
        int most = 0;
        // Over 60 s of frames, each step adds new vehicles in spawn order and tracks the largest
        // crowd. Vehicles on the first way must keep z at 0 to three decimals.
        for (int i = 0; i < 60 * 50; i++)
        {
            EngineLoop.Step(0.02f);
            spawned.AddRange(Cars.Except(spawned));
            most = Math.Max(most, Cars.Count);
            foreach (Car car in Cars.Where(c => c.way == first))
            {
                Assert.Equal(0, car.transform.position.z, 3);
            }
        }
        Assert.Equal(new[] { "Bus(Clone)", "Car(Clone)", "Car(Clone)", "Car(Clone)", "Truck(Clone)" },
            spawned.Where(c => c.way == first).Take(5).Select(c => c.name).OrderBy(n => n));
        Assert.Equal(12, most);
        // The first vehicle has passed its goal, counted, and left at the final waypoint.
        Assert.True(spawned[0] == null);
        Assert.DoesNotContain(spawned[0], Cars);
        // In endless mode the HUD shows the bare count, not the "n / goal" form of time mode.
        Assert.Equal(scene.game.trafficCount.ToString(), scene.manager.CarsInfo.text.text);
        Assert.InRange(scene.game.trafficCount, 10, 30);
    }

    [Fact]
    public void ARedLightHoldsTheQueueUntilItIsTapped()
    {
        Start(GameMode.ENDLESS, 1, 1);
        Way held = scene.manager.levelManager.levels[0].ways[1];
        ScriptTests.Play(20f);
        // Front vehicle first, by z; a second later none of them has moved.
        List<Car> queue = Cars.Where(c => c.way == held).OrderByDescending(c => c.transform.position.z).ToList();
        float[] before = queue.Select(c => c.transform.position.z).ToArray();
        ScriptTests.Play(1f);
        Assert.True(queue.Count >= 3);
        Assert.Equal(before, queue.Select(c => c.transform.position.z));
        Assert.InRange(before[0], -20f, -12f);
        Assert.True(scene.Light(1).transform.GetChild(0).gameObject.activeSelf);

        scene.Light(1).gameObject.SendMessage("OnMouseDown");
        ScriptTests.Play(3f);
        // The front vehicle has passed z −12 or is already destroyed, and a destroyed object
        // compares equal to null.
        Assert.True(queue[0] == null || queue[0].transform.position.z > -12);
        Assert.True(queue[1].transform.position.z > before[1]);
    }

    [Theory]
    [InlineData(GameMode.TIME)]
    [InlineData(GameMode.ENDLESS)]
    public void CrashesAtTheCrossingAreCountedAndLoseButInEndless(GameMode mode)
    {
        Start(mode, 1);
        Assert.True(PlayUntil(() => scene.game.accidentsCount > 0, 60));
        Car crashed = Cars.First(c => c.isAccident);
        Assert.NotNull(crashed.GetComponentInChildren<FadeInOut>());
        Assert.Equal(scene.game.accidentsCount + " / 3", scene.manager.AccidentInfo.text.text);
        // The crashed vehicle still exists 3.9 s after the crash is counted and is gone by 4.1 s.
        ScriptTests.Play(3.9f);
        Assert.False(crashed == null);
        ScriptTests.Play(0.2f);
        Assert.True(crashed == null);
        // The result is ignored because in time mode counting stops at 3 with the loss, so the
        // wait runs out.
        PlayUntil(() => scene.game.accidentsCount >= 4, 60);
        // Both sides of a crash count, one after the other; counting stops with the loss.
        Assert.Equal(mode == GameMode.ENDLESS, scene.game.accidentsCount >= 4);
        Assert.Equal(mode == GameMode.ENDLESS, Game.isStarted);
    }

    [Fact]
    public void TimeRunsOutAndLoses()
    {
        // Both lights red: no vehicle reaches the goal, so only the clock ends the round.
        Start(GameMode.TIME, 1, 0, 1);
        ScriptTests.Play(10.5f);
        // The 90 s goal minus 10.5 s gone leaves 79.5 s, shown truncated as 1:19.
        Assert.Equal("1:19", scene.manager.TimeInfo.text.text);
        Assert.True(PlayUntil(() => !Game.isStarted, 81));
        Assert.InRange(scene.game.levelTime, 90f, 90.1f);
        Assert.Equal(0, scene.game.trafficCount);
    }

    [Fact]
    public void TensionRisesWithACrowdedMapAndLosesAtItsMaximum()
    {
        Start(GameMode.TRAFFIC, 1, 0, 1);
        Assert.True(PlayUntil(() => Cars.Count >= 10, 60));
        // Tension is still 0 when the tenth vehicle appears and about 20 ten seconds later,
        // roughly 2 per second.
        Assert.Equal(0, scene.game.tension);
        ScriptTests.Play(10f);
        Assert.InRange(scene.game.tension, 19f, 21f);
        Assert.True(PlayUntil(() => !Game.isStarted, 41));
        Assert.Equal(1, scene.manager.TensionBar.FillAmount);
    }

    [Fact]
    public void EndlessShowsAnAdAt150Seconds()
    {
        Start(GameMode.ENDLESS, 1, 0, 1);
        ScriptTests.Play(149.9f);
        Assert.Empty(GBNHZshow.Instance.shownPlacements);
        // The ad comes between 149.9 s and 150.9 s.
        ScriptTests.Play(1f);
        Assert.Equal(new[] { "missiontrigger1" }, GBNHZshow.Instance.shownPlacements);
    }

    [Fact]
    public void ReachingTheGoalWinsWithStarsAndMovesToTheNextLevel()
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // The win message goes to the console, so the output is captured and restored even if the
        // wait fails.
        Console.SetOut(log);
        try
        {
            Start(GameMode.TIME, 1, 1);
            Assert.True(PlayUntil(() => !Game.isStarted, 90));
        }
        finally
        {
            Console.SetOut(console);
        }
        // Time left against half the time goal: 0.9 gives 3 stars, 0.7 two, 0.5 one.
        float share = (90 - scene.game.levelTime) / 45;
        // For example, levelTime 50 leaves 40 s, and 40 / 45 ≈ 0.89 is just under 0.9, giving 2
        // stars.
        int stars = share >= 0.9f ? 3 : share >= 0.7f ? 2 : share >= 0.5f ? 1 : 0;
        Assert.Contains("level 1 won with " + stars + " stars", log.ToString());
        Assert.Equal(10, scene.game.trafficCount);
        Assert.Equal(2, PlayerPrefs.GetInt("levelCurrent"));
        Assert.Equal(1, PlayerPrefs.GetInt("countWinLose"));

        // The last level stays the current one.
        Game.currentLevel = 1;
        scene.manager.Win(1);
        Assert.Equal(2, PlayerPrefs.GetInt("levelCurrent"));
    }

    [Fact]
    public void ARestartRemovesTheLastRoundsVehicles()
    {
        Start(GameMode.ENDLESS, 1, 1);
        ScriptTests.Play(20f);
        List<Car> last = Cars.ToList();
        Assert.NotEmpty(last);
        // Restarting with both lights red destroys the earlier round's vehicles and zeroes the
        // count.
        Start(GameMode.ENDLESS, 1, 0, 1);
        ScriptTests.Play(5f);
        Assert.All(last, car => Assert.True(car == null));
        Assert.Empty(Cars.Intersect(last));
        Assert.Equal(0, scene.game.trafficCount);
    }

    [Fact]
    public void ATrailerDrivesWithItsTailAndCrashesWithIt()
    {
        Start(GameMode.TIME, 2, 1);
        Assert.True(PlayUntil(() => Cars.Any(c => c.name == "TrailerHead(Clone)"), 30));
        Car head = Cars.First(c => c.name == "TrailerHead(Clone)");
        Transform tail = head.transform.GetChild(0);
        Assert.Equal("TrailerTail(Clone)", tail.name);
        ScriptTests.Play(2f);
        Vector3 behind = head.transform.position - tail.position;
        // After 2 s of driving, the tail is 6 units behind the head along z and level with it in
        // x.
        Assert.Equal((0f, 6f), ((float)Math.Round(behind.x, 3), (float)Math.Round(behind.z, 3)));
        // Held at the red light, the trailer runs into the tram ahead of it.
        Assert.True(PlayUntil(() => head.isAccident, 30));
        // Once crashed, the tail is neither a trigger nor kinematic, and it is destroyed along
        // with the head about 4 s later.
        Assert.False(tail.GetComponent<BoxCollider>().isTrigger || tail.GetComponent<Rigidbody>().isKinematic);
        ScriptTests.Play(4.1f);
        Assert.True(tail == null);
    }
}
