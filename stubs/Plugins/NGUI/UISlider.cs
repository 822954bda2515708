// Stand-in for the NGUI plug-in: a slider is a progress bar the player drags; sliderValue is its
// older name for value, and Value makes it the project's IFloatValue.
public class UISlider : UIProgressBar, IFloatValue
{
	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}

	public float Value
	{
		get { return value; }
		set { this.value = value; }
	}
}
