/*
 * Downloads a URL as text: the WWW text becomes the loaded value, kept only when it is a string,
 * and the callback runs after loading while the object is still loadable.
 */
using UnityEngine;

namespace Solmevio.Web
{
	public class TextToDownload : ObjectToDownloadBase
	{
		protected string m_sText;

		public TextToDownload (UtilityWWW.Callback callback, string sUrl ) : base()
		{
			m_Callback = callback;
			m_sUrl = sUrl;
		}

		public override object GetTarget ()
		{
			return m_sText;
		}

		public override object GetWWWValue (WWW wwwObject)
		{
			return wwwObject.text;
		}

		public override bool IsLoadable ()
		{
			// Without a callback the object is not loadable, so UtilityWWW.AddToList refuses it
			// with a load error.
			return base.IsLoadable() && m_Callback != null;
		}

		public override void OnLoadDone (object obj)
		{
			base.OnLoadDone (obj);
			
			if (IsLoadable())
			{
				ApplyContentValue(obj);
				ExecuteCallback();
			}
		}

		public override void ApplyContentValue (object value)
		{
			if(IsValidValue(value))
			{
				m_sText = (string) value;
			}
		}

		public override bool IsValidValue (object value)
		{
			return value != null && value is string;
		}

	}
}
