using System;
using System.Globalization;

namespace Solmevio.Utils.Extensions
{
	public static class ObjectExtensions
	{
		/// <summary>
		/// A number or numeric text as float (invariant culture); null gives 0.
		/// </summary>
		public static float toFloat(this object pValue)
		{
			return pValue == null ? 0f : Convert.ToSingle(pValue, CultureInfo.InvariantCulture);
		}
	}
}
