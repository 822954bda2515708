using System;

namespace Solmevio.Utils.Extensions
{
	/// <summary>
	/// Flag helpers for [Flags] enums: Has tells whether every bit of eValue is set, Add sets them
	/// and Remove clears them; Add and Remove return the new value.
	/// </summary>
	public static class EnumerationExtensions
	{
		public static bool Has<T>(this T eType, T eValue) where T : struct, Enum
		{
			ulong iValue = ToBits(eValue);
			return (ToBits(eType) & iValue) == iValue;
		}

		public static T Add<T>(this T eType, T eValue) where T : struct, Enum
		{
			return FromBits<T>(ToBits(eType) | ToBits(eValue));
		}

		public static T Remove<T>(this T eType, T eValue) where T : struct, Enum
		{
			return FromBits<T>(ToBits(eType) & ~ToBits(eValue));
		}

		private static ulong ToBits<T>(T eValue) where T : struct, Enum
		{
			object pNumber = Convert.ChangeType(eValue, Enum.GetUnderlyingType(typeof(T)));
			return IsSigned(typeof(T)) ? unchecked((ulong)Convert.ToInt64(pNumber)) : Convert.ToUInt64(pNumber);
		}

		private static bool IsSigned(Type pEnumType)
		{
			Type pUnderlying = Enum.GetUnderlyingType(pEnumType);
			return pUnderlying == typeof(sbyte) || pUnderlying == typeof(short) || pUnderlying == typeof(int) || pUnderlying == typeof(long);
		}

		private static T FromBits<T>(ulong iBits) where T : struct, Enum
		{
			return (T)Enum.ToObject(typeof(T), iBits);
		}
	}
}
