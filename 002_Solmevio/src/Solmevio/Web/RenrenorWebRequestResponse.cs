using UnityEngine;

namespace Solmevio.Web
{
	/// <summary>
	/// The answer to a request: the body and the result code, whose flags are merged as the
	/// request goes through its stages (Created, Completed, Passed or Error...). A value type, so
	/// a cached answer is a copy.
	/// </summary>
	public struct RenrenorWebRequestResponse
	{
		public string sAct;
		public string sResponse;
		public RenrenorWebRequestResponseCode ResultCode;

		/// <summary>
		/// Time.time when the request was created; the age of a cached answer is counted from it.
		/// </summary>
		public float fTime;

		public RenrenorWebRequestResponse(string sAct, string sResponse, RenrenorWebRequestResponseCode eResultCode)
		{
			this.sAct = sAct;
			this.sResponse = sResponse;
			this.ResultCode = eResultCode;
			this.fTime = Time.time;
		}

		private bool Has(RenrenorWebRequestResponseCode eCode)
		{
			return (ResultCode & eCode) == eCode;
		}

		public bool Completed()
		{
			return Has(RenrenorWebRequestResponseCode.Completed);
		}

		public bool IsFatalError()
		{
			return Has(RenrenorWebRequestResponseCode.FatalError);
		}

		public bool IsError()
		{
			return Has(RenrenorWebRequestResponseCode.Error) || IsFatalError();
		}

		/// <summary>
		/// Passed and nothing that contradicts it (an error or a NotPassed mark).
		/// </summary>
		public bool Passed()
		{
			return Has(RenrenorWebRequestResponseCode.Passed) && !IsError() && !Has(RenrenorWebRequestResponseCode.NotPassed);
		}

		public bool IsExpired(int iSeconds)
		{
			return Time.time - fTime > iSeconds;
		}
	}
}
