/*
 * Pulses the attached sprite red, fading its alpha from 0 to 1 and back forever, each half taking
 * fadeTime seconds.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour {
    private SpriteRenderer spriteRenderer;
    private bool fadeIn;
    private Color color;
    private float fadeTime = 0.3f;

    void Start() {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        color = Color.red;
        color.a = 0;
        fadeIn = true;
        spriteRenderer.color = color;
    }

    void Update() {

        if (fadeIn) {
            color.a += Time.deltaTime / fadeTime;
            if (color.a >= 1) {
                fadeIn = false;
            }
        } else {
            color.a -= Time.deltaTime / fadeTime;
            if (color.a <= 0) {
                fadeIn = true;
            }
        }

        spriteRenderer.color = color;
    }
}
