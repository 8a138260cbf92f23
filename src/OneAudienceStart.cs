/*
 * Initializes the OneAudienceUnity component on the "OneAudience" object with appKey.
 */
using UnityEngine;

public class OneAudienceStart : MonoBehaviour
{
	public string appKey = "YOUR_ONEAUDIENCE_APP_KEY";
	
	void Start ()
	{
		GameObject.Find("OneAudience").GetComponent<OneAudienceUnity>().init(appKey);
	}
}
