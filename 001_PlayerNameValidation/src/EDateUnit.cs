/// <summary>
/// How many units a duration text may show, from the largest (days, hours, minutes, seconds).
/// </summary>
public enum EDateUnit
{
	All = 4,
}
