/*
 * Counts Seconds down in real time, so Time.timeScale has no effect, and shows the count with at
 * least two digits. While StartTimer is false the baseline keeps moving, which pauses the count.
 * At zero or below it closes all popups and calls timeoutCallback.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
   	public float Seconds;

    public bool StartTimer;
	
    public UILabel timer;
  
    private float previousRealtime;

    public Callback timeoutCallback;
	
	void Start()
	{
        previousRealtime = Time.realtimeSinceStartup;

	}

    void Update()
	{
        if (!StartTimer)
        {
            previousRealtime = Time.realtimeSinceStartup;
            return;
        }

        if (Seconds <= 0)
		{
            PopupStack.Instance.CloseAll();
            if(timeoutCallback != null)
            {
                timeoutCallback();
            }
		}
		else 
		{
            Seconds -= Time.realtimeSinceStartup - previousRealtime;
        }
        if (timer != null)
        {

            // For example, 7.4 shows "07", while 9.6 rounds to 10 and shows "10".
            if (Mathf.Round(Seconds) <= 9)
            {
                timer.text = "0" + Seconds.ToString("f0");
            }
            else
            {
                timer.text = Seconds.ToString("f0");
            }
        }

        previousRealtime = Time.realtimeSinceStartup;
    }
}
