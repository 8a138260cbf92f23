/*
 * Checks single scripts (ads, rewarded video, progress and stat bars, level balance) without a
 * level, building only the objects each needs through Make and stepping 0.02-second frames with
 * Play. EngineLoop, PlayerPrefs, Time, Game.mode and the ad singletons are static and shared with
 * LevelTests, so the assembly attribute turns off parallel runs, and the constructor resets
 * EngineLoop before each test. The assertions read what the scripts leave behind: shown ad
 * placements, stored prefs, UI fields and object state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs that need no level, each through its real script on the engine stand-in.
/// </summary>
public class ScriptTests
{
    public ScriptTests()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// Adds the component to an inactive object, lets setup fill its fields as the editor would,
    /// then activates the object, which wakes the component.
    /// </summary>
    internal static T Make<T>(Action<T> setup = null) where T : Component
    {
        // AddComponent wakes a component at once on an active object, so deactivating first lets
        // setup run before that.
        GameObject g = new GameObject(typeof(T).Name);
        g.SetActive(false);
        T component = g.AddComponent<T>();
        setup?.Invoke(component);
        g.SetActive(true);
        return component;
    }

    internal static void Play(float seconds)
    {
        // The frame count is rounded, so 0.9 s is exactly 45 steps.
        for (int i = 0; i < Math.Round(seconds * 50); i++)
        {
            EngineLoop.Step(0.02f);
        }
    }

    static StatBar Bar(bool inverse = false)
    {
        Image bar = Make<Image>();
        // A bar 100 wide, so sizeDelta.x reads as fill × 100.
        bar.rectTransform.sizeDelta = new Vector2(100, 10);
        return Make<StatBar>(s => { s.bar = bar; s.fader = Make<Image>(); s.inverseFader = inverse; });
    }

    [Fact]
    public void AdsControlCountsPausesUpgradesAndResultsAcrossSessions()
    {
        // Starting countWinLose at 2, four CountWinLose calls show the win ad twice and leave the
        // stored count at 0. The pause and upgrade counts are stored as running totals.
        PlayerPrefs.SetInt("countWinLose", 2);
        AdsControl ads = new GameObject("AdsControl", typeof(AdsControl)).GetComponent<AdsControl>();
        EngineLoop.Step(0.02f);
        for (int i = 0; i < 6; i++)
        {
            ads.CountPauses();
        }
        for (int i = 0; i < 8; i++)
        {
            ads.CountUpgrades();
        }
        for (int i = 0; i < 4; i++)
        {
            ads.CountWinLose();
        }
        Assert.Same(ads, AdsControl.Instance);
        Assert.Equal(new[] { "pause", "pause", "upgrade", "upgrade", "win", "win" }, GBNHZshow.Instance.shownPlacements);
        Assert.Equal(6, PlayerPrefs.GetInt("adsCountPauses"));
        Assert.Equal(8, PlayerPrefs.GetInt("adsCountUpgrades"));
        Assert.Equal(0, PlayerPrefs.GetInt("countWinLose"));
    }

    [Fact]
    public void DelayedAdWaitsRealTimeWhilePaused()
    {
        AdsControl.Instance.ShowDelayedAds(1f);
        // With timeScale 0 the delay still ends between 0.9 s and 1.1 s of frames, so it runs on
        // unscaled time.
        Time.timeScale = 0;
        Play(0.9f);
        Assert.Empty(GBNHZshow.Instance.shownPlacements);
        Play(0.2f);
        Assert.Equal(new[] { string.Empty }, GBNHZshow.Instance.shownPlacements);
    }

    [Fact]
    public void RewardedVideoPausesPaysAndEndsTheButtonsLoading()
    {
        Text money = Make<Text>();
        Make<UIController>(ui => ui.moneyCounters = new[] { money });
        GBNHZbtnReward button = Make<GBNHZbtnReward>();
        PlayerPrefs.SetInt("scores", 50);
        Time.timeScale = 0;
        AudioListener.volume = 0.5f;
        GBNHZshowReward reward = Make<GBNHZshowReward>(r => r.btn = button.gameObject);
        // The reward arrives between 1.4 s and 1.6 s: loading ends, scores go from 50 to 150, the
        // counter shows it, and the reward component is destroyed.
        Play(1.4f);
        Assert.True(button.isLoading);
        Assert.Equal(50, PlayerPrefs.GetInt("scores"));
        Play(0.2f);
        Assert.False(button.isLoading);
        Assert.Equal(150, PlayerPrefs.GetInt("scores"));
        Assert.Equal("150", money.text);
        // The game was paused before the video, so it stays paused; the sound comes back.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
        Assert.True(reward == null);
    }

    [Fact]
    public void ProgressBarFillsOverItsDurationAndHidesASecondLater()
    {
        Sprite icon = new Sprite();
        UIController ui = Make<UIController>(u => { u.progressBar = Bar(); u.progressBarIcon = Make<Image>(); u.fadeScreen = Make<Image>(); });
        // The fill runs from 0.2 to 0.8 over 1 s: it starts at 20 of 100, and at 0.5 s it is 0.2 +
        // 0.6 × 0.5 = 0.5.
        ui.ShowProgressBar(icon, 0.2f, 0.8f, 1f, false);
        Assert.Equal(20, ui.progressBar.bar.rectTransform.sizeDelta.x);
        Play(0.5f);
        Assert.InRange(ui.progressBar.FillAmount, 0.48f, 0.52f);
        Assert.Same(icon, ui.progressBarIcon.sprite);
        // At 1.9 s the bar still shows; by 2.1 s it is hidden, a second after the fill ended.
        Play(1.4f);
        Assert.True(ui.progressBar.gameObject.activeSelf);
        Play(0.2f);
        Assert.False(ui.progressBar.gameObject.activeSelf);

        ui.FadeTo(Color.red, 0.5f);
        Play(0.6f);
        Assert.Equal(Color.red, ui.fadeScreen.color);

        Sprite other = new Sprite();
        ui.ShowProgress(other, 0.5f, 1f, false);
        Assert.Same(other, ui.progressBarIcon.sprite);
    }

    [Theory]
    [InlineData(false, 0.1f)]
    [InlineData(true, 0.9f)]
    public void StatBarBlinksPastItsThreshold(bool inverse, float fill)
    {
        StatBar bar = Bar(inverse);
        List<float> alphas = new List<float>();
        for (int i = 0; i < 100; i++)
        {
            // Assigned each frame, as Game sets its bars.
            bar.FillAmount = i < 50 ? 0.5f : fill;
            EngineLoop.Step(0.02f);
            alphas.Add(bar.fader.color.a);
        }
        // At a fill of 0.5 the fader is opaque. Past the threshold, a low fill for a normal bar or
        // a high one for an inverse bar, the alpha drops below 0.5, returns to 1 and drops again.
        Assert.Equal(1, alphas[49]);
        List<float> past = alphas.Skip(50).ToList();
        int low = past.FindIndex(a => a < 0.5f);
        int high = past.FindIndex(Math.Max(low, 0), a => a >= 1);
        Assert.True(low >= 0 && high > low && past.Skip(high).Min() < 0.5f);
    }

    [Fact]
    public void LevelManagerLoadsBalanceAndShowsOneMap()
    {
        LevelManager manager = Make<LevelManager>();
        for (int i = 0; i < 2; i++)
        {
            LevelSettings level = new LevelSettings { map = new GameObject("map"), waysContainer = new GameObject("ways") };
            level.waysTraffic.Add(new WaysTraffic());
            level.waysTraffic.Add(new WaysTraffic());
            manager.levels.Add(level);
        }
        LevelManager.levelsTimeModeBalance = new[] { new LevelTimeModeSerialized(), new LevelTimeModeSerialized { timeGoal = 77, carsGoal = 9, carSpeed = 5, speedDelta = 2 } };
        LevelManager.levelsRushHourBalance = new[] { new LevelRushHourSerialized(), new LevelRushHourSerialized { tensionMax = 55, tensionThreshold = 4 } };
        LevelManager.levelsUnlimitedBalance = new[] { new LevelUnlimitedeSerialized(), new LevelUnlimitedeSerialized { maxAccidents = 8 } };
        LevelManager.waysTrafficBalance = new[] { new WaySerialized { level = 0, way = 1, carsCount = 3 }, new WaySerialized { level = 1, way = 1, carsCount = 4, minSpawnTime = 2, maxSpawnTime = 6 } };
        try
        {
            LevelSettings second = manager.levels[1];
            Game.mode = GameMode.TIME;
            manager.UpdateBalance(1);
            // carSpeed 5 with speedDelta 2 gives the range (5 − 2, 5) = (3, 5).
            Assert.Equal((77, 9, 3f, 5f), (second.timeGoal, second.trafficGoal, second.carSpeed.x, second.carSpeed.y));
            Assert.Equal((4, 2f, 6f), (second.waysTraffic[1].carsCount, second.waysTraffic[1].spawnTime.x, second.waysTraffic[1].spawnTime.y));
            // Only the entry for level 1 is applied, so level 0 keeps a count of 0.
            Assert.Equal(0, manager.levels[0].waysTraffic[1].carsCount);
            Game.mode = GameMode.TRAFFIC;
            manager.UpdateBalance(1);
            Assert.Equal((55, 4), (second.tensionMax, second.tensionThreshold));
            Game.mode = GameMode.ENDLESS;
            manager.UpdateBalance(1);
            Assert.Equal(8, second.maxAccidents);
        }
        finally
        {
            // The balance arrays are static, so they are cleared even when an assertion fails.
            LevelManager.levelsTimeModeBalance = null;
            LevelManager.levelsRushHourBalance = null;
            LevelManager.levelsUnlimitedBalance = null;
            LevelManager.waysTrafficBalance = null;
        }

        manager.ShowMap(1);
        Assert.Equal(new[] { false, true }, manager.levels.Select(l => l.map.activeSelf && l.waysContainer.activeSelf));
        Assert.False(manager.levels[0].waysContainer.activeSelf);
    }
}
