/*
 * A mission that counts items of one chosen type picked up within a single Normal-mode run. While
 * enabled it listens to game start, game over and the item-obtained trigger. Each matching pickup
 * adds to a running count, turns it into a fraction of the target and reports partial or full
 * completion. The count is cleared when a Normal run starts and when a run ends uncompleted, so
 * progress never carries across runs. The item type and target travel through the mission
 * hashtable under two parameter keys.
 */
using System;
using System.Collections;
using Solmevio.Localization;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;
using static Solmevio.Utils.Extensions.EnumerationExtensions;
using UnityEngine;



public class CollectItemSingleRun : Mission
{
	private const string FIRST_PARAMETER = "parameter1";
	private const string SECOND_PARAMETER = "parameter2";
	
	public ITEM_TYPE ItemType { get; set; }
	public int ItemsObtained { get; private set; }
	public int ItemsToObtain { get; set; }
	
	public override Mission.MissionType MissionNameJson
	{
		get { return Mission.MissionType.CollectItemSingleRun; }
	}
	
	protected virtual void OnEnable()
	{
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameOver += OnGameOver;
		
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnItemObtained, OnItemObtained);
	}

    protected virtual void OnDisable()
	{
		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameOver -= OnGameOver;

        RenrenorTriggerManager.RemoveEvent(this);
	}
	
	private void OnGameInit(GameMode eMode)
	{
		if (eMode != GameMode.Normal)
		{
			return;
		}

		this.ResetData();
	}
	
	private void OnGameOver()
	{
		// A run that ended without completing throws its count away; a completed mission keeps its
		// data.
		if (!this.completed)
		{
			this.ResetData();
		}
	}
	
	private void OnItemObtained(RenrenorTriggerEvent pEvent)
	{
		// The trigger must carry the item type at index 0 and the amount at index 1; events
		// missing either are ignored.
		if (pEvent.HasParam<ITEM_TYPE>(0) && pEvent.HasParam<int>(1))
		{
			ITEM_TYPE iItemType = pEvent.GetParam<ITEM_TYPE>(0);
			int iCount = pEvent.GetParam<int>(1);
			if (iItemType == this.ItemType)
			{
				this.ItemsObtained += iCount;
				// Example: with a target of 50, counts of 20 then 30 give 0.4, reported as
				// partial, then 1.0, reported as completed.
				this.Percentage = (float)this.ItemsObtained / this.ItemsToObtain;

				if (this.Percentage < 1)
				{
					this.OnPartialCompleted();
				}
				else
				{
					this.OnCompleted();
				}
			}
		}
	}
	
	public override void ResetData()
	{
		base.ResetData();
		
		this.ItemsObtained = 0;
	}

	
	protected override string GetDescription()
	{
		string desc = base.GetDescription();

		string item = ItemType.ToString();
		var attr = EnumAttributeHelper.GetAttributeOfType<LokakiID>(ItemType);
		if (attr != null && attr.m_vId != null && attr.m_vId.Length > 0)
		{
			item = Lokaki.GetText(attr.m_vId[0]);
		}

		desc = desc.Replace("<parameter1>", item);
		desc = desc.Replace("<parameter2>", RenrenorGeneralUtility.ThousandFormat(ItemsToObtain, false));

		return desc;
	}
	
	public override System.Collections.Hashtable ToHashtable()
	{
		var pHash = base.ToHashtable();
		pHash.Add(FIRST_PARAMETER, this.ItemType);
		pHash.Add(SECOND_PARAMETER, this.ItemsToObtain);
		return pHash;
	}

	public override void FromHashtable(Hashtable pHash)
	{
		base.FromHashtable(pHash);
		
		if (pHash.ContainsKey(FIRST_PARAMETER))
		{
			this.ItemType = pHash[FIRST_PARAMETER].ToString().ParseEnum<ITEM_TYPE>();
		}
		int iParam2 = 0;
		if (pHash.ContainsKey(SECOND_PARAMETER) && int.TryParse(pHash[SECOND_PARAMETER].ToString(), out iParam2))
		{
			this.ItemsToObtain = iParam2;
		}
	}
}
