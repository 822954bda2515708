/*
 * Ties a collectable item to a running mission and reports that mission's progress and completion
 * to CollectableManager. FromHashtable loads the id, priority, icon, localized text ids and a
 * parameter, and fetches the ProfessionalRunner on the same GameObject, whose distance target is
 * the parameter. While enabled, it listens for mission triggers and reacts only to the mission
 * whose ID equals its runner's. Save and Restore pass state through the nested Data class.
 * FromHashtable must run before OnEnable, because m_pMission is assigned only there.
 */
using System;
using System.Xml.Serialization;
using Solmevio.Debugger;
using UnityEngine;
using Solmevio.Localization;
using Solmevio.Persistency;
using Solmevio.Trigger;
using Hashtable = System.Collections.Hashtable;
using System.Collections.Generic;

public class Collectable : MonoBehaviour, IRenrenorHashObject, IComparable<Collectable> {

    [Serializable]
    public class Data {
        [SerializeField]
        public string Id;
        [SerializeField]
        public bool Completed;
        [SerializeField]
        public Mission.Data MissionData;
        [SerializeField]
        public bool Notified;

        private List<KeyValueData> List;

        public Data() { }

        [XmlAttribute("id")]
        public string ID {
            get {
                return Id;
            }
            set {
                Id = value;
            }
        }

        public List<KeyValueData> KeyValueList {
            get {
                return List;
            }
            set {
                List = value;
            }
        }

        private Dictionary<string, string> attributes;

        /// <summary>
        /// XmlSerializer cannot write a Dictionary, so this view is ignored and built from List on
        /// first read, then cached; duplicate keys in List make Dictionary.Add throw. The setter
        /// rebuilds List from the new dictionary.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> Attributes
        {
            get
            {
                if (attributes != null)
                {
                    return attributes;
                }
                attributes = new Dictionary<string, string>();

                foreach (var item in List)
                {
                    attributes.Add(item.Key, item.Value);
                }

                return attributes;
            }
            set
            {
                attributes = value;

                List = new List<KeyValueData>();
                foreach (var item in attributes)
                {
                    List.Add(new KeyValueData(item.Key, item.Value));
                }
            }
        }


        public Data(string iId, bool bCompleted, Mission.Data pMissionData, bool bNotified) {
            ID = iId;
            Completed = bCompleted;
            MissionData = pMissionData;
            Notified = bNotified;
        }

        /// <summary>
        /// The Attributes setter runs after the base constructor, so KeyValueList is filled from
        /// the dictionary.
        /// </summary>
        public Data(string iId, bool bCompleted, Mission.Data pMissionData, bool bNotified, Dictionary<string,string> attributes) : this(iId, bCompleted, pMissionData, bNotified)
        {
            Attributes = attributes;
        }
    }

    public enum Category {
        Fact,
        Picture,
        Soundtrack,
        Wallpaper
    }

    /// <summary>
    /// Set only in FromHashtable and null if the GameObject has no runner, so every use checks it
    /// first.
    /// </summary>
    private ProfessionalRunner m_pMission;

    public string ID { get; private set; }
    public string LocalizedTitle {
        get {
            return GetTitle();
        }
    }
    public string LocalizedDescription {
        get {
            return GetDescription();
        }
    }
    public string Icon {
        get {
            return GetIcon();
        }
    }

    public bool Completed { get; protected set; }
    public float Progress {
        get {
            return m_pMission.Percentage;
        }
    }
    public virtual Category Type { get; protected set; }
    public bool Notified { get; set; }

    public int Priority { get; private set; }

    private string m_sIcon;
    private string m_sParameter;
    private int m_iTitleId;
    private int m_iDescription_id;

    /// <summary>
    /// Each enable reinitializes the runner before subscribing to both mission triggers.
    /// </summary>
    protected virtual void OnEnable() {
        if (m_pMission != null) {
            m_pMission.enabled = true;
            m_pMission.Init();
        }
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnMissionCompleted, OnMissionCompleted);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPartialMissionCompleted, OnMissionPartialyCompleted);
    }

    protected virtual void OnDisable() {
        if (m_pMission != null) {
            m_pMission.enabled = false;
        }

        // Unregisters this object from the trigger manager, pairing with the AddEvent calls in
        // OnEnable.
        RenrenorTriggerManager.RemoveEvent(this);
    }

    public void OnCompleted() {
        // Setting enabled to false makes Unity call OnDisable, which switches off the runner and
        // drops the trigger handlers.
        this.enabled = false;
        Completed = true;
        CollectableManager.OnCompleted(this);
    }

    public void OnAlmostCompleted(int remaining)
    {
        CollectableManager.OnAlmostCompleted(this, remaining);
    }

    public virtual Data Save() {
        Mission.Data pMissionData = null;
        if (m_pMission != null) {
            pMissionData = m_pMission.Save();
        }
        // Attributes are not passed, and the mission data is null when there is no runner.
        return new Data(ID, Completed, pMissionData, Notified);
    }

    public virtual void Restore(Data pData) {
        // A null snapshot leaves the state untouched; the runner is restored only when both it and
        // saved mission data exist.
        if (pData != null) {
            ID = pData.ID;
            Completed = pData.Completed;
            Notified = pData.Notified;
            if (m_pMission != null && pData.MissionData != null) {
                m_pMission.Restore(pData.MissionData);
            }
        }
    }

    private void OnMissionPartialyCompleted(RenrenorTriggerEvent pEvent)
    {
        if (pEvent.HasParam<Mission>(0))
        {
            Mission pMission = pEvent.GetParam<Mission>(0);
            if (pMission != null && m_pMission != null && pMission.ID == m_pMission.ID)
            {
                // What is left of the distance to run, in metres.
                int missingValue = Mathf.RoundToInt((1.0f - m_pMission.Percentage) * m_pMission.TotalRunToAchieve);
                // Example: Percentage 0.75 and TotalRunToAchieve 2000 give RoundToInt(0.25 * 2000)
                // = 500.
                OnAlmostCompleted(missingValue);
            }            
        }
    }

    private void OnMissionCompleted(RenrenorTriggerEvent pEvent) {
        if (pEvent.HasParam<Mission>(0)) {
            Mission pMission = pEvent.GetParam<Mission>(0);
            if (pMission != null && m_pMission != null && pMission.ID == m_pMission.ID) {
                OnCompleted();
            }
        }
    }

    protected virtual string GetTitle() {
        return Lokaki.GetText(m_iTitleId);
    }

    protected virtual string GetDescription() {
        string sDesc = Lokaki.GetText(m_iDescription_id);
        // m_sParameter holds the raw parameter text; when none was loaded it is null, and Replace
        // then removes the placeholder.
        return sDesc.Replace("<parameter>", m_sParameter);
    }

    protected string GetIcon() {
        return m_sIcon;
    }

    const string PRIORITTY = "priority";
    const string ID_KEY = "id";
    const string TITLE = "title";
    const string DESCRIPTION = "description";
    const string PARAMETER = "parameter";
    const string MISSION_TYPE = "missiontype";
    const string ICON = "icon";
    const string TITLE_ID = "titleid";
    const string DESCRIPTION_ID = "descriptionid";

    /// <summary>
    /// Every key is optional and matched exactly as written in the constants; a value that fails
    /// int parsing leaves its field unchanged.
    /// </summary>
    public void FromHashtable(Hashtable pHash) {
        int priority;
        if (pHash.ContainsKey(PRIORITTY) && int.TryParse(pHash[PRIORITTY].ToString(), out priority)) {
            Priority = priority;
        }
        if (pHash.ContainsKey(ID_KEY)) {
            ID = (pHash[ID_KEY].ToString());
        }
        if (pHash.ContainsKey(ICON)) {
            m_sIcon = (pHash[ICON].ToString());
        }
        int iTitleId;
        if (pHash.ContainsKey(TITLE_ID) && int.TryParse(pHash[TITLE_ID].ToString(), out iTitleId)) {
            m_iTitleId = iTitleId;
        }
        int iDescriptionId;
        if (pHash.ContainsKey(DESCRIPTION_ID) && int.TryParse(pHash[DESCRIPTION_ID].ToString(), out iDescriptionId)) {
            m_iDescription_id = iDescriptionId;
        }
        int iParam = 0;
        if (pHash.ContainsKey(PARAMETER)) {
            // The same value becomes the description text and, parsed, the runner's target;
            // non-numeric text leaves iParam at 0. Example: "1500" gives the text 1500 and a
            // target of 1500.
            int.TryParse(pHash[PARAMETER].ToString(), out iParam);
            m_sParameter = pHash[PARAMETER].ToString();
        }
        m_pMission = gameObject.GetComponent<ProfessionalRunner>();
        if (m_pMission != null) {
            m_pMission.TotalRunToAchieve = iParam;
            // Built from the ID as it stands after the lines above; for example, id "c7" gives
            // "c7CollectableMission".
            m_pMission.id = ID+ "CollectableMission";
        }
    }

    public Hashtable ToHashtable() {
        return null;
    }

    /// <summary>
    /// Orders by ascending Priority; a null other counts as smaller, so 1 is returned.
    /// </summary>
    public int CompareTo(Collectable other) {
        if (other != null) {
            return Priority.CompareTo(other.Priority);
        }
        return 1;
    }
}
