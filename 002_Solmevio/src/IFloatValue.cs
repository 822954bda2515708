/// <summary>
/// Wraps a single float Value that can be both read and written.
/// </summary>
public interface IFloatValue
{
	float Value
	{
		get;
		set;
	}
}
