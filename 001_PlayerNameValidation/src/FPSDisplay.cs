using UnityEngine;

/// <summary>
/// Shows the average frame rate as a label at the top left, red below 10, yellow below 30, green
/// otherwise.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
	#region Fields
	public float updateInterval = 0.5F;
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	
	private float fps = 0f;
	
	#endregion Fields
	
	#region Methods
	void Start()
	{
		timeleft = updateInterval;
	}
	
	void Update()
	{
		// The interval counts down in real time, so the readout refreshes every half second even
		// when timeScale changes.
		timeleft -= RealTime.deltaTime;
		// Dividing timeScale by the scaled delta gives the real frames per second. At scale 0.5
		// with a delta of 0.01, this adds 50.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update fps and start new interval
		if( timeleft <= 0.0 )
		{
			// This is the mean of the per-frame rates, not frames divided by elapsed time.
			fps = accum/frames;
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
	
	void OnGUI()
	{
		var w = Screen.width;
		var h = Screen.height;
		
		var style = new GUIStyle();
		
		var rect = new Rect(0, 0, w, h * 3 / 100);
		style.alignment = TextAnchor.UpperLeft;
		// Font height is 3% of the screen height, so 1920 pixels gives 57 in integer division.
		style.fontSize = h * 3 / 100;
		if(fps < 10)
			style.normal.textColor = Color.red;
		else
			if(fps < 30)
				style.normal.textColor = Color.yellow;
		else
			style.normal.textColor = Color.green;

		string text = fps.ToString();
		
		
		GUI.Label(rect, text, style);
	}

	#endregion Methods
}
