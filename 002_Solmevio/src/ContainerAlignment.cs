/// <summary>
/// How a container item lines up along one axis: at the low end, centred, or at the high end.
/// </summary>
public class ContainerAlignment
{
	public enum Alignment_Type
	{
		Min,
		Center,
		Max
	}
}
