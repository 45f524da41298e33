using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	public int frameRate = 60;

	private float accum;
	private int frames;
	private float timeleft;						// Left time for current interval

	void Start()
	{
		// Sets the target frame rate before the GUIText check, so it applies even when the counter
		// disables itself.
		Application.targetFrameRate = frameRate;
			
		if( !GetComponent<GUIText>())
		{
			enabled = false;
			return;
		}
		timeleft = updateInterval;  
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Sums per-frame rates, so fps is a mean of frame rates rather than frames over elapsed
		// time; e.g. frames of 0.01 s and 0.03 s give (100 + 33.3) / 2 = 66.7.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = string.Format("{0:F2} FPS",fps);
			GetComponent<GUIText>().text = format;
			if( fps < 10)
				GetComponent<GUIText>().material.color = Color.red;
			else if( fps < 30)
				GetComponent<GUIText>().material.color = Color.yellow;
			else
				GetComponent<GUIText>().material.color = Color.green;
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
