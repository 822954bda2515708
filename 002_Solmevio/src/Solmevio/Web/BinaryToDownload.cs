/*
 * A download item that takes the response body as bytes from the WWW object. On load it keeps them
 * when they are a byte array, then runs the callback.
 */
using UnityEngine;

namespace Solmevio.Web
{
	/// <summary>
	/// Raw bytes of a download (e.g. a binary settings file), handed back through the callback.
	/// </summary>
	public class BinaryToDownload : ObjectToDownloadBase
	{
		protected byte[] m_vBytes;

		public BinaryToDownload(UtilityWWW.Callback callback, string sUrl) : base()
		{
			m_Callback = callback;
			m_sUrl = sUrl;
		}

		public override object GetTarget()
		{
			return m_vBytes;
		}

		public override object GetWWWValue(WWW wwwObject)
		{
			return wwwObject.bytes;
		}

		public override bool IsLoadable()
		{
			return base.IsLoadable() && m_Callback != null;
		}

		public override void OnLoadDone(object obj)
		{
			base.OnLoadDone(obj);
			ApplyContentValue(obj);
			ExecuteCallback();
		}

		public override void ApplyContentValue(object value)
		{
			// A value that is not a byte array leaves m_vBytes unchanged (null if nothing was ever
			// loaded), yet OnLoadDone still runs the callback.
			if (IsValidValue(value))
			{
				m_vBytes = (byte[])value;
			}
		}

		public override bool IsValidValue(object value)
		{
			return value is byte[];
		}
	}
}
