using System;
using UnityEngine;

/// <summary>
/// Counts down from StartTime (seconds) in real time, shows the time left as h:mm:ss in label, and
/// calls timeoutCallback once when it reaches zero.
/// </summary>
public class ClockTimer : MonoBehaviour
{
	public UILabel label;
	public Callback timeoutCallback;

	float secondsLeft;
	float previousRealtime;
	bool running;

	public int StartTime
	{
		get { return Mathf.CeilToInt(secondsLeft); }
		set
		{
			secondsLeft = value;
			previousRealtime = Time.realtimeSinceStartup;
			running = true;
			ShowTime();
		}
	}

	void Update()
	{
		if (!running) return;
		secondsLeft -= Time.realtimeSinceStartup - previousRealtime;
		previousRealtime = Time.realtimeSinceStartup;
		if (secondsLeft <= 0f)
		{
			secondsLeft = 0f;
			running = false;
			ShowTime();
			if (timeoutCallback != null) timeoutCallback();
			return;
		}
		ShowTime();
	}

	void ShowTime()
	{
		if (label == null) return;
		TimeSpan span = TimeSpan.FromSeconds(Mathf.CeilToInt(secondsLeft));
		label.text = string.Format("{0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
	}
}
