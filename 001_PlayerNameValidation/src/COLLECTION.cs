/// <summary>
/// A single constant, Undefined, equal to 0 and also default(COLLECTION).
/// </summary>
public enum COLLECTION
{
    Undefined
}
