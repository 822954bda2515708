// Stand-in for the game's own web server: the answer to one call. The client counts any HTTP 2xx as
// passed, so a refused call is an HTTP error whose body starts with "[ERROR]".
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class ServerReply
	{
		private static readonly JsonSerializerOptions s_pJsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public int m_iStatus;
		public byte[] m_vBody;
		public string m_sContentType;

		public ServerReply(int iStatus, byte[] vBody, string sContentType)
		{
			m_iStatus = iStatus;
			m_vBody = vBody;
			m_sContentType = sContentType;
		}

		public static ServerReply Text(string sText, int iStatus = 200)
		{
			return new ServerReply(iStatus, Encoding.UTF8.GetBytes(sText), "text/plain; charset=utf-8");
		}

		/// <summary>
		/// The envelope the client reads: {"passed":1|0, "act", "time" (seconds spent), "result"}.
		/// </summary>
		public static ServerReply Result(ServerRequest pRequest, JsonNode pResult, bool bPassed = true)
		{
			JsonObject pEnvelope = new JsonObject
			{
				["passed"] = bPassed ? 1 : 0,
				["act"] = pRequest.m_sAct,
				["time"] = System.Math.Round(pRequest.m_pClock.Elapsed.TotalSeconds, 4),
				["result"] = pResult,
			};
			return new ServerReply(200, Encoding.UTF8.GetBytes(pEnvelope.ToJsonString(s_pJsonOptions)), "application/json; charset=utf-8");
		}

		public static ServerReply Error(int iStatus, string sReason)
		{
			return Text("[ERROR] " + sReason, iStatus);
		}
	}
}
