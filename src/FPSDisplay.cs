/*
 * Shows a smoothed frame time and frame rate in the top-left corner in every scene; F1 toggles it.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{

    public static FPSDisplay fpsDisplay;

    float deltaTime;
    bool showFPS = true;
    private void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        // The first instance becomes the shared one, and any later duplicate destroys itself.
        if (fpsDisplay == null)
        {
            fpsDisplay = this;
            return;
        }
        Destroy(gameObject);
    }

    void Update()
    {
        // Exponential average that moves 10% toward each new frame time: an average of 0.020 and a
        // frame of 0.010 give 0.019.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        if (Input.GetKeyDown(KeyCode.F1))
        {
            showFPS = !showFPS;
        }


    }

    void OnGUI()
    {
        if (!showFPS)
            return;
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // The integer math gives a 40-pixel font at a screen height of 1400 (1400 * 2 / 70).
        style.fontSize = h * 2 / 70;
        style.normal.textColor = Color.white;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
