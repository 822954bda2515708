/// <summary>
/// Advanced step by step by a caller that passes the elapsed time as delta.
/// </summary>
public interface ITickable
{
	void Tick(float delta);
}
