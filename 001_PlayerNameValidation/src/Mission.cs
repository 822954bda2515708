using UnityEngine;
using Solmevio.RewardCenter;
using System.Collections;
using Solmevio.Utils;
using Solmevio.Trigger;
using Solmevio.Utils.Extensions;
using Solmevio.Localization;
using Solmevio.Persistency;
using System.Collections.Generic;

/// <summary>
/// Base for all missions: holds id, rank, priority, localized text ids, reward data and completion
/// state, and sorts by rank then priority.
/// </summary>
public class Mission : MonoBehaviour, IRenrenorHashObject, System.IComparable<Mission> {
    public enum MissionType {
		PickPowerup = 0,
		PickPowerupSingleRun,
        ProfessionalRunner,
        CollectItemSingleRun,
        Sprint,
        ObstacleNemesis,
	}
	protected const string NUMBER_ID = "id";
    protected const string PRIORITY = "priority";
    protected const string NAME_ID = "nametid";
    protected const string DESCRIPTION_ID = "descriptiontid";
    protected const string REPEATABLE = "repeatable";
	protected const string LEVEL = "level";
    protected const string IMAGE = "image";
    protected const string REWARD_DATA = "rewarddata";
    
	
	public enum Rank {
		Novice = 1, 
		Regular, 
		Advanced, 
		Expert, 
		Master
	};


    [System.Serializable]
    public class Data {

        [SerializeField]
        public string Id;
        [SerializeField]
        public bool Completed;
        [SerializeField]
        public float Percentage;
        [SerializeField]
        public string RewardDataJson;
        [SerializeField]
        public bool RewardCollected;
        
        /// <summary>
        /// Serialized form of the attributes; the dictionary below is only a cache built from it.
        /// </summary>
        [SerializeField] private List<KeyValueData> List;
        private Dictionary<string, string> attributes;
            
        public Data() { }   

        public Data(string id, bool completed, float percentage, string rewardDataJson, bool rewardCollected) {
            ID = id;
            Completed = completed;
            Percentage = percentage;
            RewardDataJson = rewardDataJson;
            RewardCollected = rewardCollected;
        }

        public Data(string id, bool completed, float percentage, string rewardDataJson, bool rewardCollected, Dictionary<string, string> attributes) 
            : this(id, completed, percentage, rewardDataJson, rewardCollected) {
            Attributes = attributes;
        }

        /// <summary>
        /// Mission ID. The <c>ID</c> element.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("id")]
        public string ID { get { return Id; } set { Id = value; } }

        /// <summary>
        /// Key-Value list. From which the dictionary is built.
        /// The <c>List</c> element.
        /// </summary>
        public List<KeyValueData> KeyValueList { get { return List; } set { List = value; } }
        
        /// <summary>
        /// Attributes for the mission. 
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<string, string> Attributes {
                get {
                // Built lazily from List on first read; later edits to List are not reflected once
                // cached.
                if (attributes != null) {
                    return attributes;
                }

                attributes = new Dictionary<string, string>();
                // Duplicate keys in List make Add throw, and a null List throws here too.
                foreach (KeyValueData item in List) {
                    attributes.Add(item.Key, item.Value);
                }

                return attributes;
            }
            set {
                // Setting the dictionary rebuilds List so both stay in step for serialization.
                attributes = value;
                List = new List<KeyValueData>();
                    foreach (KeyValuePair<string, string> item in attributes) {
                    List.Add(new KeyValueData(item.Key, item.Value));
                }
                }
        }
    }
    
	public string id;
    protected bool completed;

    protected string m_sRewardDataJson;
    protected bool m_bRewardCollected;

    /// <summary>
    /// -1 marks "no text id loaded"; FromHashtable replaces it only with a parsed integer.
    /// </summary>
    int m_iTitleId = -1;
    int m_iDescriptionId = -1;
    
    public string ID { get { return id; } }
    public string LocalizedTitle { get {return GetTitle();} }
    public string LocalizedDescription { get { return GetDescription(); } }
    public string Icon { get; private set; }
    public Rank Level { get {return level;} }
    public bool Completed { get {return completed;} }
    public virtual float Percentage { get; protected set; }
    public bool Repeatable { get; private set; }
    public int Priority { get; private set; }

    public virtual MissionType MissionNameJson { get { return MissionType.PickPowerup; } }

    public GameRewardData RewardData { get; set; }

    private Rank level;
    protected Transform _cachedTransform;

    public Transform cachedTransform {
        get {
            if (this._cachedTransform == null) {
                this._cachedTransform = transform;
            }

            return this._cachedTransform;
        }
    }

    #region UNITY METHODS

    private void Awake() {

    }

    protected virtual void Update() {
    }
        
    /// <summary>
    /// Called when mission is completed.
    /// </summary>
    protected void OnCompleted() {
        // Order matters: the mission is marked complete and disabled before listeners are told, so
        // they see the final state, and a disabled component stops receiving its Unity callbacks.
        Percentage = 1f;
		enabled = false;
		completed = true;
        MissionManager.OnCompleted(this);
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnMissionCompleted, this);
    }

    /// <summary>
    /// Called when mission is partially completed.
    /// </summary>
    protected void OnPartialCompleted() {
        MissionManager.OnPartialCompleted(this);
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPartialMissionCompleted, this);
    }
    #endregion

    /// <summary>
    /// Initializes the mission.
    /// </summary>
    public virtual void Init() {
        Percentage = 0f;
        completed = false;

        // Reward data is rebuilt from the stored JSON; with no JSON any existing RewardData object
        // is kept as is.
        if (!string.IsNullOrEmpty(m_sRewardDataJson)) {
            RewardData = new GameRewardData();
            RewardData.FromJson(m_sRewardDataJson);
        }

        // Clears the collected flag even when RewardData came from earlier state.
        m_bRewardCollected = false;
    }

    /// <summary>
    /// Resets the mission.
    /// </summary>
    public virtual void ResetData() {
        Percentage = 0f;
        completed = false;

        if (!string.IsNullOrEmpty(m_sRewardDataJson)) {
            RewardData = new GameRewardData();
            RewardData.FromJson(m_sRewardDataJson);
        }
        
        m_bRewardCollected = false;
    }

    /// <summary>
    /// Saves the mission.
    /// </summary>
    public virtual Data Save() {
        return new Data(id.ToString(), completed, Percentage, m_sRewardDataJson, m_bRewardCollected);
    }

    /// <summary>
    /// Restores the mission.
    /// </summary>
    /// <param name="data">The data.</param>
    public virtual void Restore(Data data) {
        // Restore copies saved state but does not parse the reward JSON again when it is empty,
        // keeping the previous RewardData.
        id = data.ID;
        completed = data.Completed;
        Percentage = data.Percentage;

        if (!string.IsNullOrEmpty(data.RewardDataJson)) {
            RewardData = new GameRewardData();
            RewardData.FromJson(data.RewardDataJson);
        }

        m_bRewardCollected = data.RewardCollected;
    }

    #region GETTERS
    /// <summary>
    /// Gets the title.
    /// </summary>
    /// <returns>The title.</returns>
    protected virtual string GetTitle() {
        return Lokaki.GetText(m_iTitleId);
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <returns>The description.</returns>
    protected virtual string GetDescription() {
        return Lokaki.GetText(m_iDescriptionId);
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Constructs the mission from Hashtable.
    /// </summary>
    /// <param name="pHash">Serialized data</param>
    public virtual void FromHashtable(Hashtable pHash) {
        // Every key is optional; a missing or unparsable value keeps the field's current value.
        if (pHash.ContainsKey(NUMBER_ID)) {
			id = pHash[NUMBER_ID].ToString();
		}

        int iValue;

        if (pHash.ContainsKey(PRIORITY) && int.TryParse(pHash[PRIORITY].ToString(), out iValue)) {
            Priority = iValue;
        }
				
        int iTitleId;
        if (pHash.ContainsKey(NAME_ID) && int.TryParse(pHash[NAME_ID].ToString(), out iTitleId)) {
            m_iTitleId = iTitleId;
        }

        int iDescriptionId;
        if (pHash.ContainsKey(DESCRIPTION_ID) && int.TryParse(pHash[DESCRIPTION_ID].ToString(), out iDescriptionId)) {
            m_iDescriptionId = iDescriptionId;
        }

        bool bValue;
        if (pHash.ContainsKey(REPEATABLE) && bool.TryParse(pHash[REPEATABLE].ToString(), out bValue)) {
            Repeatable = bValue;
        }

        if (pHash.ContainsKey(LEVEL)) {
            // Rank is parsed by name through the ParseEnum extension.
            level = pHash[LEVEL].ToString().ParseEnum<Rank>();
        }
        
        if (pHash.ContainsKey(IMAGE)) {
            Icon = pHash[IMAGE].ToString();
        }

        if (pHash.ContainsKey(REWARD_DATA)) {
            m_sRewardDataJson = pHash[REWARD_DATA].ToString();
        }
    }

    /// <summary>
    /// Serializes data to a Hashtable.
    /// </summary>
    /// <returns>Serialized data</returns>
    public virtual Hashtable ToHashtable() {
        Hashtable hash = new Hashtable();

        hash.Add(NUMBER_ID, id);
        hash.Add(PRIORITY, Priority);
        hash.Add(NAME_ID, m_iTitleId);
        hash.Add(DESCRIPTION_ID, m_iDescriptionId);
        hash.Add(REPEATABLE, Repeatable);
        hash.Add(LEVEL, level);
        hash.Add(IMAGE, Icon);

        if (!string.IsNullOrEmpty(m_sRewardDataJson)) {
            // Stored as the JSON string FromHashtable expects; it is absent when there is no
            // reward JSON.
            hash.Add(REWARD_DATA, m_sRewardDataJson);
        }
        
        return hash;
    }

    #endregion

    #region STATIC COMPARATOR

    /// <summary>
    /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
    /// </summary>
    /// <returns>
    /// A value that indicates the relative order of the objects being compared. The return value has the following meanings: Value Meaning  Less than zero	This instance precedes <paramref name="other"/> in the sort order.  Zero This instance occurs in the same position in the sort order as <paramref name="other"/>.  Greater than zero	This instance follows <paramref name="other"/> in the sort order. 
    /// </returns>
    /// <param name="other">An object to compare with this instance. </param><exception cref="T:System.ArgumentException"><paramref name="other"/> is not the same type as this instance. </exception>
    public int CompareTo(Mission other) {
        if (other != null) {
            int q = (int)other.Level;
            int r = (int)Level;
            // Lower rank sorts first.
            int result = r.CompareTo(q);

            if (result == 0) {    // Levels are equal
                // On equal rank the higher priority sorts later; equal priorities compare as 0.
                return Priority.CompareTo(other.Priority);
            } else {
                return result;
            }
        } else {
            // A null other sorts before this instance.
            return 1;
        }
    }
    #endregion

    /// <summary>
    /// Checks is the reward was collected.
    /// </summary>
    /// <returns><c>true</c> if was collected, <c>false</c> otherwise.</returns>
    public bool WasRewardCollected () {
        if (RewardData != null) {
            // Either source saying collected counts as collected.
            return RewardData.IsCollected() || m_bRewardCollected;
        } else {
            return m_bRewardCollected;
        }
    }

    /// <summary>
    /// Gets first reward item.
    /// </summary>
    /// <returns>The first reward data item.</returns>
    public RewardDataItem GetFirstRewardDataItem() {
        RewardDataItem rdi = null;

        if (RewardData != null) {
            RewardDataItem[] rewards = RewardData.GetRewardsAll();

            if (rewards != null) {
                for (int i = 0; i < rewards.Length; i++) {
                    // Returns the first non-null entry, or null when there are no rewards.
                    if (rewards[i] != null) {
                        rdi = rewards[i];
                        break;
                    }
                }
            }
        }

        return rdi;
    }

    /// <summary>
    /// Does the collect of the mission's reward data.
    /// </summary>
    public void DoCollect() {
        if (RewardData != null) {
            RewardData.DoCollectSuccess();
            // The flag mirrors the reward's own state after collecting; without RewardData nothing
            // happens and no event is raised.
            m_bRewardCollected = RewardData.IsCollected();
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnMissionCollected, this);
        }
    }
}
