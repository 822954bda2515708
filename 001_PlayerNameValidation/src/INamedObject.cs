/// <summary>
/// Something shown by name, so lists of it can be filtered by a typed name.
/// </summary>
public interface INamedObject
{
	string GetName();
}
