// Stand-in for the Fyber SDK for Unity: FyberPlugin.AdResult, how a shown ad ended ("CLOSE_FINISHED" when
// watched to the end, "CLOSE_ABORTED" when closed before).
namespace FyberPlugin
{
	public class AdResult
	{
		internal AdResult(AdFormat eFormat, string sMessage)
		{
			AdFormat = eFormat;
			Message = sMessage;
		}

		internal AdFormat AdFormat { get; private set; }

		public string Message { get; private set; }
	}
}
