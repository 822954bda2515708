// Stand-in for the Fyber SDK for Unity: FyberPlugin.RequestError, why an ad request failed.
namespace FyberPlugin
{
	public class RequestError
	{
		internal RequestError(string sDescription)
		{
			Description = sDescription;
		}

		internal string Description { get; private set; }

		public override string ToString()
		{
			return Description;
		}
	}
}
