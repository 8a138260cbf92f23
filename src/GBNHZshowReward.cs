/*
 * Fetches a Heyzap incentivized ad on Awake, then counts down loadtime in unscaled time. If the ad
 * becomes available it is shown; on success or timeout, the GBNHZbtnReward on btn ends loading and
 * this object is destroyed. A display listener pauses time and audio while the ad shows, then
 * restores them and grants the reward on hide.
 */
using UnityEngine;

public class GBNHZshowReward : MonoBehaviour
{
	public GameObject btn;
	public int rewardType;

	private bool isPause;
	private float t;
	private float loadtime = 3.5f;
	private float updatetime = 10000f;

	void Awake()
	{
		loadtime = 3.5f;
		updatetime = 10000f;
		ShowReward();
	}

	private void GetReward()
	{
		// Type 0 adds 100 to the stored "scores" and sends the new total to UIController; other
		// types grant nothing.
		if(rewardType == 0)
		{
			PlayerPrefs.SetInt("scores", PlayerPrefs.GetInt("scores") + 100);
			UIController.Instance.SetMoney(PlayerPrefs.GetInt("scores"));
		}
		else if (rewardType == 1)
		{
		}
	}

	void Start()
	{
		Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
			if( adState.Equals("show") ){
                this.PauseOn();
            }
            if( adState.Equals("hide") ){
                this.PauseOff();
				this.GetReward();
            }
            if( adState.Equals("click") ){
            }
            if( adState.Equals("failed") ){
            }
            if( adState.Equals("available") ){
            }
            if( adState.Equals("fetch_failed") ){
            }
            if( adState.Equals("audio_starting") ){
            }
            if( adState.Equals("audio_finished") ){
            }
		};
		Heyzap.HZIncentivizedAd.SetDisplayListener( listener );
	}

	private void PauseOn()
    {
        // Remembers an existing pause so PauseOff can leave the game paused.
        if (Time.timeScale == 0) isPause = true;
        Time.timeScale = 0;
        AudioListener.volume = 0;
    }

    private void PauseOff()
    {
        Time.timeScale = 1;
        if (isPause)
        {
            Time.timeScale = 0;
            isPause = false;
        }
        AudioListener.volume = 1;
    }

	public void ShowReward()
	{
		t = loadtime;
		Heyzap.HZIncentivizedAd.Fetch();
	}

	void Update()
	{
		// Unscaled delta keeps the countdown running while timeScale is 0.
		t -= Time.unscaledDeltaTime;
		// With loadtime 3.5, the first 1.5 seconds only wait for the fetch, and availability is
		// then polled until t drops below 0.
		if(t < 2)
		{
			if(t < 0)
			{
				btn.GetComponent<GBNHZbtnReward>().EndLoading();
				Destroy(this.gameObject);
				return;
			}
			if(Heyzap.HZIncentivizedAd.IsAvailable())
			{
				t = updatetime;
				Heyzap.HZIncentivizedAd.Show();
				btn.GetComponent<GBNHZbtnReward>().EndLoading();
				Destroy(this.gameObject);
			}
		}
	}
}
