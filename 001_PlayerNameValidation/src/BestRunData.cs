/*
 * Records which powerups were used and the distances at which each one was used, and converts this
 * to and from JSON hashtables. BestRunData keeps a list of PowerupData entries that it searches by
 * name. AddPowerup creates an entry on first use, appends it to the list and then records the
 * distance. Serialization writes the list under "powerup", and each entry writes its name, its
 * distances and their count. Loading rebuilds the list only when that key is present.
 */
using Solmevio;
using Solmevio.Utils;
using Solmevio.JSON;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

[DebuggerDisplay("{DebuggerDisplay}")]
public class BestRunData : JsonObjectData
{
	[DebuggerDisplay("{DebuggerDisplay}")]
	public class PowerupData : JsonObjectData
    {
        /// <summary>
        /// Internal so BestRunData can set and compare the name directly while creating and
        /// searching entries.
        /// </summary>
        internal PowerUpName m_eName;
        internal List<int> m_lDistances;

	    public void AddDistance(int iDistance)
	    {
            if(m_lDistances == null)
            {
                m_lDistances = new List<int>();
            }
            
            m_lDistances.Add(iDistance);
	    }

        public bool HasDistances()
        {
            return m_lDistances != null && m_lDistances.Count > 0;
        }

        public override Hashtable ToJsonHashtable()
        {
            Hashtable oHashtable = new Hashtable();
            
            // The enum is stored by its member name, which FromJsonObject reads back with GetEnum.
            oHashtable["name"] = m_eName.ToString();
            // An entry that never had a distance writes only its name; "quantity" always equals
            // the length of "distances", so three uses give quantity 3.
            if(m_lDistances != null)
            {
                oHashtable["distances"] = m_lDistances.ToArray();
                oHashtable["quantity"] = m_lDistances.Count;
            }
            
            return oHashtable;
        }
        public override void FromJsonObject(JsonObjectHelper pData)
        {
            base.FromJsonObject(pData);

            if(pData.IsInitialized())
            {
                m_eName = pData.GetEnum<PowerUpName>("name");
                // A missing "distances" key yields an empty list rather than null, so after
                // loading HasDistances is false and DebuggerDisplay shows "(x0)" and not "not used
                // yet".
                if(pData.ContainsKey("distances"))
                {
                    m_lDistances = new List<int>(pData.ToIntArray("distances")); 
                }
                else
                {
                    m_lDistances = new List<int>(); 
                }
            }            
        }

        public PowerUpName GetName()
        {
            return m_eName;
        }

        public string DebuggerDisplay
        {
            get {
                if(m_lDistances == null)
                {
                    return string.Format("Powerup: \"{0}\", not used yet", GetName());
                }
                else
                {
                    return string.Format("Powerup: \"{0}\" (x{1}) [{2}]", GetName(), m_lDistances.Count, RenrenorArrayUtility.Join<int>(", ", m_lDistances.ToArray()));
                }
            }
        }
    }
    
    protected List<PowerupData> m_lPowerupData;
    
    public override Hashtable ToJsonHashtable()
    {
        Hashtable oHashtable = new Hashtable();
        
        // With no powerup ever added or loaded, the hashtable stays empty, with no "powerup" key.
        if(m_lPowerupData != null)
        {
            oHashtable["powerup"] = m_lPowerupData.ToArray();
        }
        
        return oHashtable;
    }
    
    public override void FromJsonObject(JsonObjectHelper pData)
    {
        base.FromJsonObject(pData);

        // Without a "powerup" key the current list is kept as it is and is not cleared.
        if(pData.IsInitialized() && pData.ContainsKey("powerup"))
        {
            PowerupData[] array = JsonObjectHelper.ParseJsonArray<PowerupData>(pData.ToArray("powerup"));
            m_lPowerupData = new List<PowerupData>(array); 
        }
    }
    
    public void AddPowerup(PowerUpName ePowerup, int iDistance)
    {
        if(m_lPowerupData == null)
        {
            m_lPowerupData = new List<PowerupData>();
        }
        
        // When no entry matches, the lookup returns a new entry that is not yet in the list.
        PowerupData pPowerup = GetPowerupData(ePowerup, true);
        // A fresh entry has no distances, so it is appended here before its first distance is
        // recorded; an entry that already holds distances came from the list and is not added
        // again.
        if(!pPowerup.HasDistances())
        {
            m_lPowerupData.Add(pPowerup);
        }
        
        pPowerup.AddDistance(iDistance);
    }

    public bool HasPowerup(PowerUpName ePowerup)
    {
        bool bResult = false;

        // Presence alone counts, so an entry with an empty distance list, as loading can leave it,
        // still returns true.
        PowerupData pPowerup = GetPowerupData(ePowerup);
        if(pPowerup != null)
        {
            bResult = true;
        }

        return bResult;
    }

    public PowerupData GetPowerupData(PowerUpName ePowerup)
    {
        return GetPowerupData(ePowerup, false);
    }
    
    /// <summary>
    /// A linear search returns the first entry whose name matches. With bCreateIfNull set, a miss
    /// returns a new entry with the name filled in but not added to m_lPowerupData, so the caller
    /// must add it, as AddPowerup does.
    /// </summary>
    protected PowerupData GetPowerupData(PowerUpName ePowerup, bool bCreateIfNull)
    {
        PowerupData pPowerup = null;
        
        // Created lazily so both public lookups work before any powerup was added or loaded.
        if(m_lPowerupData == null)
        {
            m_lPowerupData = new List<PowerupData>();
        }
        
        for(int i=0; i<m_lPowerupData.Count; i++)
        {
            if(m_lPowerupData[i].m_eName == ePowerup)
            {
                pPowerup = m_lPowerupData[i];
                break;
            }
        }
        
        if(bCreateIfNull && pPowerup == null)
        {
            pPowerup = new PowerupData();
            pPowerup.m_eName = ePowerup;
        }
        
        return pPowerup;
    }

    public string DebuggerDisplay
    {
        get {
            if(m_lPowerupData == null)
            {
                return "No powerups used yet.";
            }
            else{
                // Counts distinct powerup entries, not uses, so two uses of one powerup show as 1.
                return string.Format("Used {0} powerups.", m_lPowerupData.Count);
            }
        }
    }
}
