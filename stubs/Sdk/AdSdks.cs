// Stand-ins for the outside ad SDKs the scripts call: the GBNHZ ad package (GBNHZshow,
// GBNHZbtnReward), Heyzap's rewarded video (HZIncentivizedAd), the OneAudience component and the
// audio-ad SDK's data types. No ad network is reached: each does the little its callers see.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows an interstitial ad for a placement. Here the placement is logged and kept in
/// shownPlacements, so a run or a test sees what the player would have been shown.
/// </summary>
public class GBNHZshow : MonoBehaviour
{
    public List<string> shownPlacements = new List<string>();
    static GBNHZshow _instance;

    public static GBNHZshow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GBNHZshow)) as GBNHZshow;
                if (_instance == null)
                {
                    _instance = new GameObject("GBNHZshow", typeof(GBNHZshow)).GetComponent<GBNHZshow>();
                }
            }
            return _instance;
        }
    }

    public void Show(string placement)
    {
        Debug.Log("ad shown: " + placement);
        shownPlacements.Add(placement);
    }
}

/// <summary>
/// The button that offers a rewarded video; it shows that it loads until EndLoading.
/// </summary>
public class GBNHZbtnReward : MonoBehaviour
{
    public bool isLoading = true;

    public void EndLoading()
    {
        isLoading = false;
    }
}

/// <summary>
/// The OneAudience SDK's component.
/// </summary>
public class OneAudienceUnity : MonoBehaviour
{
    public void init(string appKey)
    {
        Debug.Log("OneAudience started with app key " + appKey);
    }
}

namespace Heyzap
{
    /// <summary>
    /// Heyzap's rewarded video. Fetch makes a video available; Show plays an available one, which
    /// the listener hears as "show" and then "hide" (watched and closed), and uses it up.
    /// </summary>
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            available = true;
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Show()
        {
            if (!available)
            {
                return;
            }
            available = false;
            if (listener != null)
            {
                listener("show", string.Empty);
                listener("hide", string.Empty);
            }
        }
    }
}

namespace Adman
{
    public class AdmanData
    {
    }

    public class AdmanId
    {
    }

    public class UserId
    {
    }
}
