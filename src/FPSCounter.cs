/*
 * Draws a smoothed frame time and rate in red at the top left, only in debug builds with
 * FPSManager's showFPS set.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	float deltaTime = 0.0f;

	// Use this for initialization
	void Start ()
	{
				
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Moves 10% toward each new frame time: 0.016 and a 0.026 frame give 0.017.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI ()
	{
		if (!Singleton<FPSManager>.Instance.showFPS) {
			return;
		}
		
		if (!Debug.isDebugBuild) {
			return;
		}
		
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle ();
		
		Rect rect = new Rect (0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (1f, 0f, 0f, 1f);
		
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format ("{0:0.0} ms ({1:0.} fps)", msec, fps);
		
		GUI.Label (rect, text, style);
		
	}
}
