namespace Solmevio.Persistency
{
	public interface IRenrenorModelFactory
	{
		/// <summary>
		/// T must implement IRenrenorModel and have a parameterless constructor.
		/// </summary>
		T Create<T>() where T : IRenrenorModel, new();
	}
}
