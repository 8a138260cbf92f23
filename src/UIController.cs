/*
 * Drives shared HUD elements: text counters for money, level money, time and cars, a full-screen
 * fade image and a timed progress bar. Callers reach the scene's instance through Instance, which
 * looks it up on first use. Progress and fade animations run as coroutines, and their handles are
 * kept so that a new call stops the running one before it starts. Both progress entry points, and
 * ResetProgressBar, share one handle, so each of them cancels the others.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public Text[] moneyCounters;
    public Text[] levelMoneyCounters;
    public Text[] timeCounters;
    public Text[] carsCounters;

    public Image fadeScreen;
    public Image damageFader;
    public StatBar progressBar;
    public Image progressBarIcon;

    static UIController instance;
    Coroutine fadeCoroutine;
    Coroutine progressBarCoroutine;

    /// <summary>
    /// Caches the first UIController found in the scene on first access; it returns null while none
    /// exists.
    /// </summary>
    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Each counter setter writes the same text to every label in its array; an empty array changes
    /// nothing.
    /// </summary>
    public void SetLevelMoney(int money)
    {
        string moneyStr = money.ToString();
        foreach (var item in levelMoneyCounters)
        {
            item.text = moneyStr;
        }
    }

    public void SetMoney(int money)
    {
        string moneyStr = money.ToString();
        foreach (var item in moneyCounters)
        {
            item.text = moneyStr;
        }
    }

    public void SetCars(string cars)
    {
        foreach (var item in carsCounters)
        {
            item.text = cars;
        }
    }

    public void SetTime(string time)
    {
        foreach (var item in timeCounters)
        {
            item.text = time;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows the bar already filled to targetValue and hides it again after duration.
    /// </summary>
    public void ShowProgress(Sprite sprite, float targetValue, float duration, bool ignoreTimeScale)
    {
        if (progressBarCoroutine != null)
        {
            StopCoroutine(progressBarCoroutine);
        }
        // Only values above 1 are clamped; negative values pass through unchanged.
        if (targetValue > 1)
        {
            targetValue = 1f;
        }
        progressBarIcon.sprite = sprite;
        progressBarCoroutine = StartCoroutine(ProgressCoroutine(targetValue, duration, ignoreTimeScale));
    }

    /// <summary>
    /// Stops any running animation and sets the fill at once, without changing whether the bar is
    /// visible.
    /// </summary>
    public void ResetProgressBar(Sprite sprite, float value)
    {
        if (progressBarCoroutine != null)
        {
            StopCoroutine(progressBarCoroutine);
        }

        progressBarIcon.sprite = sprite;
        progressBar.FillRaw(value);
    }

    /// <summary>
    /// Animates the fill linearly from startValue to targetValue over duration, then keeps the bar
    /// visible for one more second before hiding it.
    /// </summary>
    public void ShowProgressBar(Sprite sprite, float startValue, float targetValue, float duration, bool ignoreTimeScale)
    {
        if (progressBarCoroutine != null)
        {
            StopCoroutine(progressBarCoroutine);
        }
        progressBar.FillRaw(startValue);
        progressBarIcon.sprite = sprite;
        if (targetValue > 1)
        {
            targetValue = 1f;
        }
        progressBarCoroutine = StartCoroutine(ProgressBarCoroutine(startValue, targetValue, duration, ignoreTimeScale));
    }

    IEnumerator ProgressCoroutine(float targetValue, float duration, bool ignoreTimeScale)
    {
        // t records the start time on the chosen clock; realtimeSinceStartup keeps advancing when
        // Time.timeScale is 0, while Time.time stops.
        float t = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        progressBar.gameObject.SetActive(true);
        progressBar.FillAmount = targetValue;

        if (ignoreTimeScale)
        {
            while (t + duration > Time.realtimeSinceStartup)
            {
                yield return 0;
            }
        }
        else
        {
            // WaitForSeconds counts scaled time, so a timeScale of 0 holds back the hiding.
            yield return new WaitForSeconds(duration);
        }

        progressBar.gameObject.SetActive(false);
    }

    IEnumerator ProgressBarCoroutine(float startValue, float targetValue, float duration, bool ignoreTimeScale)
    {
        float t = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        progressBar.gameObject.SetActive(true);
        while (t + duration > (ignoreTimeScale ? Time.realtimeSinceStartup : Time.time))
        {
            float currentTime = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
            // Example: with start 0.2, target 0.8 and duration 2, at one second in timeProgress is
            // 0.5 and the fill is 0.2 + 0.6 × 0.5 = 0.5.
            float timeProgress = (currentTime - t) / duration;
            float progress = startValue + (targetValue - startValue) * timeProgress;
            progressBar.FillAmount = progress;
            yield return 0;
        }
        // Holds the bar visible for one extra second after the fill phase.
        while (t + duration + 1 > (ignoreTimeScale ? Time.realtimeSinceStartup : Time.time))
        {
            yield return 0;
        }

        progressBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades fadeScreen to color over duration in unscaled time, so fades still run when
    /// Time.timeScale is 0.
    /// </summary>
    public void FadeTo(Color color, float duration)
    {
        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }
        fadeCoroutine = StartCoroutine(FadeCoroutine(color, duration));
    }

    IEnumerator FadeCoroutine(Color color, float duration)
    {
        // Starting from the current color lets a fade that FadeTo interrupts carry on from where
        // it stopped.
        Color originColor = fadeScreen.color;
        float t = Time.realtimeSinceStartup;
        while (t + duration > Time.realtimeSinceStartup)
        {
            float progress = (Time.realtimeSinceStartup - t) / duration;
            fadeScreen.color = Color.Lerp(originColor, color, progress);
            yield return 0;
        }
        // Sets the exact target color at the end, because the last loop frame stops short of
        // progress 1; with a duration of 0 the loop is skipped and the color jumps straight to the
        // target.
        fadeScreen.color = color;
    }
}
