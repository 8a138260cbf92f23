/*
 * Eases a UI bar's width toward a fraction of its full size and, if a fader image is set, blinks
 * the fader while the drawn width is under a quarter of full (over three quarters when inverted).
 * Setting FillAmount stores the target, clears the blink latch once the value leaves that zone,
 * and may start a blink, while Update does the easing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class StatBar : MonoBehaviour {

	public Image bar;
	public Image fader;
	/// <summary>
	/// Latch that stops CheckState from starting a second blink; cleared by the FillAmount setter
	/// or OnDisable.
	/// </summary>
	private bool isAction;

	public bool inverseFader = false;

	Coroutine faderCoroutine;

	public float FillAmount {
		get{ return fillAmount; }
		set{ 
			fillAmount = value; 
			if (this.inverseFader && this.fillAmount < 0.75f) {
				this.isAction = false;
			}

			if (!this.inverseFader && this.fillAmount > 0.25f) {
				this.isAction = false;
			}

			CheckState ();
		}
	}

	private float fillAmount = 1.0f;
	public Vector2 originSize;

	void Awake () {
		// A zero in either axis counts as unset, so the bar's current size becomes full size.
		if (this.originSize.x == 0 || this.originSize.y == 0) {
			this.originSize = this.bar.rectTransform.sizeDelta;
		}
	
	}

	// Update is called once per frame
	void Update () {
		Vector2 size = this.bar.rectTransform.sizeDelta;
		// Uses unscaled time, so easing continues at timeScale 0; at 60 fps the factor is about
		// 0.13 of the remaining gap per frame.
		size.x = Mathf.Lerp (size.x, fillAmount * this.originSize.x, Time.unscaledDeltaTime * 8f);

		this.bar.rectTransform.sizeDelta = size;
	}

	public void FillRaw(float fillValue) {
		Vector2 size = this.bar.rectTransform.sizeDelta;
		// Sets the width at once, but FillAmount is unchanged, so Update eases back toward it.
		size.x = fillValue * this.originSize.x;
		this.bar.rectTransform.sizeDelta = size;
	}

	private void CheckState () {
		if (this.fader != null && this.gameObject.activeInHierarchy) {
			// Checks the drawn width, not the new target, so a blink starts only if the bar is
			// already drawn in the zone.
			if(!this.inverseFader && this.bar.rectTransform.sizeDelta.x / this.originSize.x < 0.25f && !this.isAction) {
				this.isAction = true;
				StartCoroutine (this.FaderCoroutine(Color.white));
			}

			if (this.inverseFader && this.bar.rectTransform.sizeDelta.x / this.originSize.x > 0.75f && !this.isAction) {
				this.isAction = true;
				StartCoroutine (this.InversedFaderCoroutine(Color.white));
			}
		}
	}

	IEnumerator FaderCoroutine(Color fadeColor) {
		Color color = fadeColor;
		color.a = 0;
		// Alpha starts at 0, so the first pass only fades in; later passes fade out then in until
		// the width leaves the zone.
		while (this.bar.rectTransform.sizeDelta.x / this.originSize.x < 0.25f) {

			while(this.bar.rectTransform.sizeDelta.x / this.originSize.x < 0.25f && color.a > 0) {
				color.a -= Time.deltaTime * 8;
				this.fader.color = color;
				yield return 0;
			}

			while(this.bar.rectTransform.sizeDelta.x / this.originSize.x < 0.25f && color.a < 1) {
				color.a += Time.deltaTime * 8;
				this.fader.color = color;
				yield return 0;
			}

			color.a = 1f;
			this.fader.color = color;
		}

		color.a = 1f;
		this.fader.color = color;
	}

	IEnumerator InversedFaderCoroutine(Color fadeColor) {
		Color color = fadeColor;
		color.a = 0;
		while (this.bar.rectTransform.sizeDelta.x / this.originSize.x > 0.75f) {

			while(this.bar.rectTransform.sizeDelta.x / this.originSize.x > 0.75f && color.a > 0) {
				color.a -= Time.deltaTime * 8;
				this.fader.color = color;
				yield return 0;
			}

			while(this.bar.rectTransform.sizeDelta.x / this.originSize.x > 0.75f && color.a < 1) {
				color.a += Time.deltaTime * 8;
				this.fader.color = color;
				yield return 0;
			}

			color.a = 1f;
			this.fader.color = color;
		}

		color.a = 1f;
		this.fader.color = color;
	}

	void OnDisable () {
		this.bar.rectTransform.sizeDelta = this.originSize;
		this.isAction = false;
		if (this.fader != null) {
			this.fader.color = Color.white;
		}
	}
}
