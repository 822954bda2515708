using System.Collections;
using System.Text;
using Solmevio.JSON;
using Solmevio.RewardCenter;
using Solmevio.Utils;
using Solmevio.Localization;

/// <summary>
/// A reward (server reward, shop pack, mission prize) whose items are GameRewardDataItems, so
/// GetRewardsAll() can be read as GameRewardDataItem[].
/// </summary>
public class GameRewardData : RewardData
{
	public override void FromJsonObject(JsonObjectHelper pData)
	{
		base.FromJsonObject(pData);

		// The base leaves a plain empty array when there is no reward list.
		if (m_vRewardItems == null || !(m_vRewardItems is GameRewardDataItem[]))
		{
			m_vRewardItems = new GameRewardDataItem[0];
		}
	}

	protected override RewardDataItem[] ParseRewardItem(ArrayList lList)
	{
		return JsonObjectHelper.ParseJsonArray<GameRewardDataItem>(lList);
	}

	/// <summary>
	/// One line per item, e.g. "120 Gems" or "1 Super Start", joined by sSeparator; with bWithColor
	/// each line takes the colour of its currency or power-up. Items of unknown type are left out.
	/// </summary>
	public string GetRewardsDisplayString(string sSeparator, bool bWithColor)
	{
		StringBuilder sb = new StringBuilder();
		GameRewardDataItem[] vItems = GetRewardsAll() as GameRewardDataItem[];
		if (vItems == null)
		{
			return string.Empty;
		}

		for (int i = 0; i < vItems.Length; i++)
		{
			GameRewardDataItem pItem = vItems[i];
			if (pItem == null)
			{
				continue;
			}

			System.Enum eType;
			string sName;
			if (pItem.IsRewardType<SHOP_ITEM_CURRENCY>())
			{
				eType = pItem.GetRewardEnum<SHOP_ITEM_CURRENCY>();
				sName = Lokaki.GetEnumLokakiText(eType);
			}
			else if (pItem.IsRewardType<PowerUpName>())
			{
				PowerUpName ePowerUp = pItem.GetRewardEnum<PowerUpName>();
				eType = ePowerUp;
				sName = GameUtility.GetPowerupName(ePowerUp);
			}
			else
			{
				continue;
			}

			string sLine = RenrenorGeneralUtility.ThousandFormat(pItem.GetAmount(), false) + " " + sName;
			if (bWithColor)
			{
				sLine = RenrenorNGUITools.BuildColouredText(sLine, GameUtility.GetEnumColor(eType));
			}

			if (sb.Length > 0)
			{
				sb.Append(sSeparator);
			}
			sb.Append(sLine);
		}

		return sb.ToString();
	}
}
