/*
 * Draws a three-line debug overlay with Unity's immediate-mode GUI showing smoothed frame time and
 * frame rate, total play time, and StagePlayManager's ad charge time. Update accumulates both
 * timers every frame, and OnGUI only formats them.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	private float deltaTime;
	private float currentTime;

	void Update()
	{
		// This is an exponential moving average that moves 10% toward the latest frame time, e.g.
		// 0.020 + (0.010 − 0.020) × 0.1 = 0.019, so single spikes barely move the readout.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		// Unscaled time keeps play time counting even when Time.timeScale is 0.
		currentTime += Time.unscaledDeltaTime;
	}

	void OnGUI()
	{
		int w = Screen.width;
		int h = Screen.height;

		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 4 / 100;
		style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1f);
		float ms = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps  )", ms, fps);

		GUI.Label(rect, text, style);

		// プレイ時間
		int min = (int)currentTime / 60;
		int sec = (int)currentTime % 60;
		// For example, 3725 s gives min 62 and sec 5, then hour 1, and min is reduced to 2.
		int hour = min / 60;
		min %= 60;
		text = "Play Time " + hour.ToString() + " h " + min.ToString() + " m " + sec.ToString() + " sec";

		rect = new Rect(0, 20, w, h * 2 / 100);
		GUI.Label(rect, text, style);

		// 広告見れる時間
		min = (int)StagePlayManager.Instance.kAdChargeTime / 60;
		sec = (int)StagePlayManager.Instance.kAdChargeTime % 60;
		text = "AD Time " + min.ToString() + " m " + sec.ToString() + " sec";

		rect = new Rect(0, 40, w, h * 2 / 100);
		GUI.Label(rect, text, style);
	}
}
