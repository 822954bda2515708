/*
 * Holds one achievement definition read from a hashtable and turns trigger events into unlock
 * progress. OnEventTriggered computes a progress value from 0 to 1 from the incoming event and
 * raises "OKTLIB_ON_ACHIEVEMENT_UNLOCKED" with the achievement and that progress. The achievements
 * manager handles that event. FromHashtable and ToHashtable use the same keys, so a definition can
 * be written out and read back.
 */
using Solmevio.Persistency;
using Solmevio.Trigger;

using System.Collections;

using UnityEngine;

public class RenrenorAchievement : IRenrenorAchievement, IRenrenorHashObject
{
    private string m_sId;
    private string m_sApiId;
    private string m_sName;
    private string m_sNameId;
    private string m_sDescription;
    private string m_sDescriptionId;
    private string m_sEventName;
    /// <summary>
    /// Kept as a raw object: null means any firing of the event unlocks the achievement fully.
    /// Otherwise it is either a string to match or a text form of a numeric objective.
    /// </summary>
    private System.Object m_oEventParam;
    private bool m_bIsHidden;
    private bool m_bIsActive;

    public RenrenorAchievement()
    {
    }

    public RenrenorAchievement(Hashtable pHash)
    {
        FromHashtable(pHash);
    }

    #region IRenrenorAchievement

    public string Id { get { return m_sId; } }
    public string ApiId { get { return m_sApiId; } }
    public string Name { get { return m_sName; } }
    public string NameId { get { return m_sNameId; } }
    public string Description { get { return m_sDescription; } }
    public string DescriptionId { get { return m_sDescriptionId; } }
    public string EventName { get { return m_sEventName; } }
    public System.Object EventParam { get { return m_oEventParam; } }
    public bool IsHidden { get { return m_bIsHidden; } }
    public bool IsActive { get { return m_bIsActive; } }

    #endregion IRenrenorAchievement

    #region IRenrenorHashObject

    /// <summary>
    /// Each field is set only when its key is present, so missing keys leave earlier values in
    /// place. The "gpgid" key fills ApiId, and the "nametid" and "descriptiontid" keys fill the id
    /// fields.
    /// </summary>
    public void FromHashtable(Hashtable pHash)
    {
        string sKey = string.Empty;
        int iValue = 0;
        bool bValue = false;

        sKey = "id";
        if(pHash.ContainsKey(sKey))
        {
            m_sId = pHash[sKey].ToString();
        }

        sKey = "gpgid";
        if(pHash.ContainsKey(sKey))
        {
            m_sApiId = pHash[sKey].ToString();
        }

        sKey = "name";
        if(pHash.ContainsKey(sKey))
        {
            m_sName = pHash[sKey].ToString();
        }

        sKey = "description";
        if(pHash.ContainsKey(sKey))
        {
            m_sDescription = pHash[sKey].ToString();
        }

        sKey = "nametid";
        if(pHash.ContainsKey(sKey))
        {
            m_sNameId = pHash[sKey].ToString();
        }

        sKey = "descriptiontid";
        if(pHash.ContainsKey(sKey))
        {
            m_sDescriptionId = pHash[sKey].ToString();
        }

        sKey = "event";
        if(pHash.ContainsKey(sKey))
        {
            m_sEventName = pHash[sKey].ToString();
        }

        sKey = "parameter";
        if(pHash.ContainsKey(sKey))
        {
            m_oEventParam = pHash[sKey];
        }

        sKey = "hidden";
        // Hidden only when the value parses as the integer 1. Text like "true" fails to parse and
        // leaves the flag unchanged.
        if(pHash.ContainsKey(sKey) && int.TryParse(pHash[sKey].ToString(), out iValue))
        {
            m_bIsHidden = (iValue == 1);
        }

        sKey = "active";
        // Needs text that bool.TryParse accepts, such as "true" or "True". A value of 1 fails to
        // parse and leaves the flag false, so the manager skips the achievement.
        if(pHash.ContainsKey(sKey) && bool.TryParse(pHash[sKey].ToString(), out bValue))
        {
            m_bIsActive = bValue;
        }
    }

    /// <summary>
    /// The keys written here match the ones FromHashtable reads, so data round-trips.
    /// </summary>
    public Hashtable ToHashtable()
    {
        Hashtable pHash = new Hashtable();
        pHash.Add("id", m_sId);
        pHash.Add("gpgid", m_sApiId);
        pHash.Add("name", m_sName);
        pHash.Add("description", m_sDescription);
        pHash.Add("nametid", m_sNameId);
        pHash.Add("descriptiontid", m_sDescriptionId);
        pHash.Add("event", m_sEventName);
        pHash.Add("parameter", m_oEventParam);
        pHash.Add("hidden", m_bIsHidden ? 1 : 0);
        pHash.Add("active", m_bIsActive);
        return pHash;
    }

    #endregion IRenrenorHashObject

    public void OnEventTriggered(RenrenorTriggerEvent pEvent)
    {
        // With no parameter, whatever the event carries counts as a full unlock with progress 1.
        if(EventParam == null)
        {
            RenrenorTriggerManager.TriggerEvent("OKTLIB_ON_ACHIEVEMENT_UNLOCKED", this, 1.0f);
            return;
        }

        // A string parameter is checked first and unlocks only on an exact match.
        // string.Equals(object) is false when EventParam is not a string with the same text.
        if(pEvent.HasParam<System.String>(0))
        {
            string sEventParam = pEvent.GetParam<string>(0);
            if(sEventParam.Equals(EventParam))
            {
                RenrenorTriggerManager.TriggerEvent("OKTLIB_ON_ACHIEVEMENT_UNLOCKED", this, 1.0f);
                return;
            }
        }
        else if(pEvent.HasParam<float>(0))
        {
            // The event value is capped at the objective, then mapped onto 0 to 1. With an
            // objective of 10, a value of 4 gives 0.4 and a value of 15 gives 1. Mathf.InverseLerp
            // returns 0 when the objective is 0.
            float fEventParam = pEvent.GetParam<float>(0);
            float fObjective = 0.0f;
            if(float.TryParse(m_oEventParam.ToString(), out fObjective))
            {
                float fParam = Mathf.Min(fEventParam, fObjective);
                float fProgress = Mathf.InverseLerp(0.0f, fObjective, fParam);
                RenrenorTriggerManager.TriggerEvent("OKTLIB_ON_ACHIEVEMENT_UNLOCKED", this, fProgress);
            }
        }
        else if(pEvent.HasParam<int>(0))
        {
            // Same mapping for integer values: a HeroBought count of 3 against an objective of 5
            // gives 0.6. An objective that does not parse as an int raises nothing.
            int iEventParam = pEvent.GetParam<int>(0);
            int iObjective = 0;
            if(int.TryParse(m_oEventParam.ToString(), out iObjective))
            {
                float fParam = Mathf.Min(iEventParam, iObjective);
                float fProgress = Mathf.InverseLerp(0.0f, iObjective, fParam);
                RenrenorTriggerManager.TriggerEvent("OKTLIB_ON_ACHIEVEMENT_UNLOCKED", this, fProgress);
            }
        }
    }
}
