/*
 * Draws a full-screen texture on each GUI pass, with its alpha moving toward 0 or 1 at fadeSpeed
 * per second; it starts opaque and clears. BeginFade sets the direction and returns the length of
 * a full fade, 1 / 0.8 = 1.25 seconds.
 */
using UnityEngine;

public class FaderScript : MonoBehaviour {

    public Texture2D fadeOutTexture;
    public float fadeSpeed = 0.8f;

    private int drawDepth = -1000;
    private float alpha = 1.0f;
    private int fadeDir = -1;

    void OnGUI() {
        alpha += fadeDir * fadeSpeed * Time.deltaTime;
        alpha = Mathf.Clamp01(alpha);
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
        GUI.depth = drawDepth;

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
    }

    public float BeginFade(int direction)
    {
        fadeDir = direction;
        return (1 / fadeSpeed);
    }

    void OnLevelLoaded() {
        BeginFade(-1);
    }
}
