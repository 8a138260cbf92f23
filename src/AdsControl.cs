/*
 * Singleton that keeps pause, upgrade and win/lose counters and calls GBNHZshow.Instance.Show with
 * a tag on every third pause, fourth upgrade or third win/lose call. The pause and upgrade
 * counters are stored in PlayerPrefs on every call. A coroutine can also make an untagged Show
 * call after a real-time delay.
 */
using UnityEngine;
using System.Collections;

public class AdsControl : MonoBehaviour
{
	private int countPauses;
	private int countUpgrades;
	private int countWinLose;
	private static AdsControl _instance;
	public float lastFreeModeAds;

	/// <summary>
	/// Finds an existing AdsControl in the scene, or creates a new GameObject with one if none
	/// exists.
	/// </summary>
	public static AdsControl Instance
	{
        get
        {
            if( _instance == null )
            {
                _instance = FindObjectOfType(typeof(AdsControl)) as AdsControl;

                if( _instance == null )
                {
                    _instance = new GameObject("AdsControl", typeof(AdsControl)).GetComponent<AdsControl>();
                }
            }
            return _instance;
        }
	}
	
	/// <summary>
	/// A second instance disables its own GameObject, so only the first registered instance keeps
	/// running.
	/// </summary>
	void Awake() //first
	{
		if( _instance == null )
		{
			_instance = this;
		}
		else
		{
			if( _instance != this )
			{
				gameObject.SetActive(false);
			}
		}
	}

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		
		countWinLose = PlayerPrefs.GetInt("countWinLose", 0);
	}

	public void CountPauses()
	{
		// The counter is read from PlayerPrefs on each call, so the cycle carries over between
		// sessions; for example, a stored 2 becomes 3 and triggers Show.
		countPauses = PlayerPrefs.GetInt("adsCountPauses") + 1;
		if(countPauses % 3 == 0)
		{
			GBNHZshow.Instance.Show("pause");
		}
		PlayerPrefs.SetInt("adsCountPauses", countPauses);
	}

	public void CountUpgrades()
	{
		countUpgrades = PlayerPrefs.GetInt("adsCountUpgrades") + 1;
		if(countUpgrades % 4 == 0)
		{
			GBNHZshow.Instance.Show("upgrade");
		}
		PlayerPrefs.SetInt("adsCountUpgrades", countUpgrades);
	}

	public void CountMaps()
	{
	}

	public void CountWinLose()
	{
		// Stored 0 becomes 1, then 2, and the next call shows and resets to 0.
		if(countWinLose == 2)
		{
			GBNHZshow.Instance.Show("win");
			countWinLose = 0;
			PlayerPrefs.SetInt("countWinLose", countWinLose);
		}
		else
		{
			countWinLose ++;
			PlayerPrefs.SetInt("countWinLose", countWinLose);
		}
	}
	
	private void ShowAds()
	{
		GBNHZshow.Instance.Show(string.Empty);
	}

	public void Update()
	{

	}
	
	public void ShowDelayedAds(float delay)
	{
		StartCoroutine(ShowDelayedAdsCoroutine(delay));
	}
	
	private IEnumerator ShowDelayedAdsCoroutine(float delay)
	{
		// Real time is used so the delay still passes while Time.timeScale is 0.
		float t = Time.realtimeSinceStartup + delay;
		while(t > Time.realtimeSinceStartup)
			yield return 0;
		ShowAds();
	}
	
}
