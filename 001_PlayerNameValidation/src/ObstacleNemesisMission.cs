/*
 * A mission counting obstacles destroyed while the player is invincible. Each such trigger adds
 * one to the count, recomputes the fraction of the target and reports partial or full completion.
 * The target travels through the mission hashtable. The count is persisted through Save and
 * Restore as a string attribute, so progress survives across sessions until ResetData clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Solmevio.JSON.MiniJSON;
using Solmevio.Trigger;
using Solmevio.Utils;
using UnityEngine;



public class ObstacleNemesisMission : Mission
{
    private const string OBSTACLES_BROKEN_ATTRIBUTE = "ObstaclesBroken";
    private const string FIRST_PARAMETER = "parameter1";
    
    public int ObstaclesToBreak { get; set; }
    public int ObstaclesBroken { get; private set; }

    public override Mission.MissionType MissionNameJson
    {
        get { return Mission.MissionType.ObstacleNemesis; }
    }
	
	private void OnEnable()
    {
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnDestroyObstacleWhileInvincible, OnObstacleBroken);
    }

    private void OnDisable()
    {
        RenrenorTriggerManager.RemoveEvent(this);
    }

    public override void Init()
    {
        base.Init();

        this.UpdatePercentage();
    }

    private void OnObstacleBroken(RenrenorTriggerEvent pEvent)
    {
        // The event's parameters are not read; every trigger counts as one obstacle. Example: with
        // a target of 20, the fifth trigger gives 0.25 and a partial report.
        this.ObstaclesBroken++;
        this.UpdatePercentage();
        
        if (this.Percentage < 1)
        {
            this.OnPartialCompleted();
        }
        else
        {
            this.OnCompleted();
        }
    }
    
    public override void ResetData()
    {
        base.ResetData();

        this.ObstaclesBroken = 0;
    }

    
    protected override string GetDescription()
    {
        string desc = base.GetDescription();
        desc = desc.Replace("<parameter1>", RenrenorGeneralUtility.ThousandFormat(ObstaclesToBreak, false));
        return desc;
    }
    
    private void UpdatePercentage()
    {
        this.Percentage = (float)this.ObstaclesBroken / this.ObstaclesToBreak;
    }

    public override Data Save()
    {
        var attributes = new Dictionary<string, string>
        {
            {OBSTACLES_BROKEN_ATTRIBUTE, this.ObstaclesBroken.ToString()},
        };
		
		// Builds the record from the base mission fields plus the attribute dictionary holding the
		// broken count.
		return new Data(this.id, completed, Percentage, m_sRewardDataJson, m_bRewardCollected, attributes);
    }

    public override void Restore(Data data)
    {
        base.Restore(data);

        // An absent attribute restores 0; a present one that is not a number makes int.Parse
        // throw.
        this.ObstaclesBroken = data.Attributes.ContainsKey(OBSTACLES_BROKEN_ATTRIBUTE) ? int.Parse(data.Attributes[OBSTACLES_BROKEN_ATTRIBUTE]) : 0;
        this.UpdatePercentage();
    }

    public override System.Collections.Hashtable ToHashtable()
    {
        var pHash = base.ToHashtable();
        pHash.Add(FIRST_PARAMETER, this.ObstaclesToBreak);
		return pHash;
	}

	public override void FromHashtable(Hashtable pHash)
	{
        base.FromHashtable(pHash);
		
		int iParam1 = 0;
		if (pHash.ContainsKey(FIRST_PARAMETER) && int.TryParse(pHash[FIRST_PARAMETER].ToString(), out iParam1))
		{
			this.ObstaclesToBreak = iParam1;
		}
	}
}
