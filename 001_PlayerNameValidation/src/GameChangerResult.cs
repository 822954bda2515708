/*
 * Writes the points text to its label on enable, then rewrites it once per second, counted from
 * the enable time.
 */
using UnityEngine;

public class GameChangerResult : MonoBehaviour
{
	public UILabel valueLabel;
	
	string points;
	float lastTime;
	
	void Update()
	{
		if(Time.time < lastTime + 1) return;
		lastTime++;
		
		valueLabel.text = points;
	}
	
	public void Enable()
	{
		gameObject.SetActive(true);
		valueLabel.text = points;
		lastTime = Time.time;
	}

}
