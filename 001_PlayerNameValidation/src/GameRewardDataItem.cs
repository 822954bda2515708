using System;
using Solmevio.RewardCenter;

/// <summary>
/// A reward item whose type names a member of one of the game's enums: a currency
/// (SHOP_ITEM_CURRENCY, e.g. "HARD_CURRENCY") or a power-up (PowerUpName, e.g. "SuperStart").
/// </summary>
public class GameRewardDataItem : RewardDataItem
{
	/// <summary>
	/// True when the type is a member name of T (any case). A number, an unknown name or "None"
	/// is no reward of that kind.
	/// </summary>
	public bool IsRewardType<T>() where T : struct, Enum
	{
		T eValue;
		return TryGetRewardEnum(out eValue);
	}

	/// <summary>
	/// The type as a member of T, or T's default when it is not one (see IsRewardType).
	/// </summary>
	public T GetRewardEnum<T>() where T : struct, Enum
	{
		T eValue;
		TryGetRewardEnum(out eValue);
		return eValue;
	}

	protected bool TryGetRewardEnum<T>(out T eValue) where T : struct, Enum
	{
		eValue = default(T);
		string sType = GetTypeValue();
		if (string.IsNullOrEmpty(sType))
		{
			return false;
		}

		sType = sType.Trim();
		if (string.Equals(sType, "None", StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}

		foreach (string sName in Enum.GetNames(typeof(T)))
		{
			if (string.Equals(sName, sType, StringComparison.OrdinalIgnoreCase))
			{
				eValue = (T)Enum.Parse(typeof(T), sName);
				return true;
			}
		}
		return false;
	}
}
