/*
 * Shows frame time and frame rate in the top-right corner, smoothing the frame time so the numbers
 * don't jitter.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    void Update()
    {
        // Moves 10% toward the latest frame: from 0.020 with a 0.030 frame it becomes 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

	void OnGUI()
		{
			int w = Screen.width, h = Screen.height;
			GUIStyle style = new GUIStyle();
	 
			Rect rect = new Rect(0, 0, w, h);
			style.alignment = TextAnchor.UpperRight;
			style.fontSize = h * 5 / 100;
			style.normal.textColor = Color.green;
			float msec = deltaTime * 1000.0f;
			float fps = 1.0f / deltaTime;
			string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
			GUI.Label(rect, text, style);
		}

}
