/*
 * Defines the powerup catalogue and the player's saved powerup state. PowerupXmlReader maps an XML
 * document through XmlSerializerHelper into Items, each with rows of per-level price, time and
 * value. JsonSerializer is a PersistentData file of per-powerup level and quantity, written with
 * Unity's JsonUtility. Category classifies powerups and uses -1 for NONE.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

using Solmevio.IO;
using Solmevio.Localization;
using Solmevio.Trigger;
using Solmevio.XML;

using UnityEngine;

using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;


public class PowerupData
{
    public class PowerupXmlReader
    {
        [Serializable]
        public class Item
        {
            public Item()
            {
            }

            /// <summary>
            /// Fields not passed here, such as StartLevel, CanOfferInGame and UIPriority, keep
            /// their defaults.
            /// </summary>
            public Item(PowerUpName eName, PowerupData.Category eCategory, int iDescriptionId, int iTitleId, ItemLevel[] vItems,
                bool bEnabled)
            {
                PowerupName     = eName;
                Category        = eCategory;
                DescriptionId   = iDescriptionId;
                TitleId         = iTitleId;
                ItemLevelList   = vItems;
                Enabled         = bEnabled;
            }

            [XmlAttribute]
            public PowerUpName  PowerupName;
            [XmlAttribute]
            public PowerupData.Category Category;
            [XmlAttribute]
            public bool CanOfferInGame;
            [XmlAttribute]
            public int  StartLevel;
            [XmlAttribute]
            public bool ResetLevelOnGameInit;
            /// <summary>
            /// Stays true when the XML has no Enabled attribute, because the initializer runs
            /// before deserialization.
            /// </summary>
            [XmlAttribute]
            public bool Enabled = true;
            public int DescriptionId;
            public int DescriptionMaxId;
            public int TitleId;
            public int UIPriority;
            public ItemLevel[] ItemLevelList;

            /// <summary>
            /// Takes the level of the last entry, so when non-null the list should be non-empty and
            /// in ascending level order.
            /// </summary>
            public int MaxLevel
            {
                get {return ItemLevelList == null ? 0 : ItemLevelList[ItemLevelList.Length - 1].ObsLevel;}
            }
        }

        [Serializable]
        [DebuggerDisplay("{DebuggerDisplay}")]
        public class ItemLevel
        {
            [XmlAttribute]
            public int                  Level;
            [XmlAttribute]
            public float                Time;
            [XmlAttribute]
            public float                Value;
            [XmlAttribute]
            public SHOP_ITEM_CURRENCY   CurrencyType;
            [XmlAttribute]
            public int                  Price;

            /// <summary>
            /// A value of -1 marks a backing field whose public value has not been copied in yet.
            /// </summary>
            ObscuredTypes.ObscuredInt       m_pLevel  = (ObscuredTypes.ObscuredInt)(-1);
            ObscuredTypes.ObscuredInt       m_pPrice  = (ObscuredTypes.ObscuredInt)(-1);
            ObscuredTypes.ObscuredFloat     m_pValue  = (ObscuredTypes.ObscuredFloat)(-1);
            ObscuredTypes.ObscuredFloat     m_pTime   = (ObscuredTypes.ObscuredFloat)(-1);

            public ItemLevel()
            {
                
            }

            public ItemLevel(int iLevel, float fValue, SHOP_ITEM_CURRENCY eCurrency, int iPrice)
            {
                Level = iLevel;
                Value = fValue;
                CurrencyType = eCurrency;
                Price = iPrice;
            }

            /// <summary>
            /// Reads through ObsLevel and ObsPrice, so viewing it in a debugger performs their
            /// first-read copy.
            /// </summary>
            public string DebuggerDisplay
            {
                get {return string.Format("Level={0}, Price: {1} {2}",ObsLevel.ToString(),ObsPrice.ToString("N1"),CurrencyType.ToString());}
            }

            /// <summary>
            /// The first read copies Price into obscured storage, and later reads return that copy,
            /// so later edits to Price are not seen. A Price of exactly -1 looks uncopied and is
            /// copied again on each read.
            /// </summary>
            public int ObsPrice
            {
                get {if ((int)m_pPrice == -1) {m_pPrice = (ObscuredTypes.ObscuredInt)Price;} return (int)m_pPrice;}
            }

            public float ObsValue
            {
                get {if ((float)m_pValue == -1) {m_pValue = (ObscuredTypes.ObscuredFloat)Value;} return (float)m_pValue;}
            }

            public float ObsTime
            {
                get {if ((float)m_pTime == -1) {m_pTime = (ObscuredTypes.ObscuredFloat)Time;} return (float)m_pTime;}
            }

            public int ObsLevel
            {
                get {if ((int)m_pLevel == -1) {m_pLevel = (ObscuredTypes.ObscuredInt)Level;} return (int)m_pLevel;}
            }
        }

        public string Serialize()
        {
            return XmlSerializerHelper.Serialize(this);   
        }
        
        public static PowerupXmlReader Load(string sXml)
        {
            return XmlSerializerHelper.Load<PowerupXmlReader>(sXml);
        }

        /// <summary>
        /// Root array that the XML serializer fills from the document.
        /// </summary>
        public Item[]           ItemList;
    }






    [Serializable]
    public class JsonSerializer : PersistentData
    {
        /// <summary>
        /// Passed to PersistentData as the storage name.
        /// </summary>
        private const string FileName               = "RenrenorPowerupData";

        public JsonSerializer() : base(FileName)
        {
        }

        [Serializable]
        public class Item : ISerializationCallbackReceiver
        {
            public Item()
            {
            }

            public Item(PowerUpName eName, int iCurrentLevel, int iQuantity)
            {
                PowerupNameEnum = eName;
                CurrentLevel    = iCurrentLevel;
                Quantity        = iQuantity;
            }

            /// <summary>
            /// Text form of the enum that Unity's serializer writes. The private enum field is not
            /// serialized, so the two callbacks below keep them in step.
            /// </summary>
            [SerializeField]
            string PowerupName;
            public int CurrentLevel;
            public int Quantity;

            PowerUpName m_ePowerupName;
            public PowerUpName PowerupNameEnum
            {
                get {return m_ePowerupName;}
                set {m_ePowerupName = value;}
            }

            public bool Unlocked
            {
                get {return CurrentLevel > 0;}
            }

            public bool CanUse
            {
                get {return Quantity >= 1;}
            }

            /// <summary>
            /// Adds iLevel to the current level instead of assigning it, then fires the add-level
            /// trigger with this item.
            /// </summary>
            public void AddItemLevel(int iLevel)
            {
                CurrentLevel += iLevel;
                RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupDataAddLevel,this);
            }

            public void OnBeforeSerialize()
            {
                PowerupName = PowerupNameEnum.ToString();
            }

            /// <summary>
            /// Parses ignoring case. A missing or unknown name is logged, and the enum keeps the
            /// value it had before.
            /// </summary>
            public void OnAfterDeserialize()
            {
                try {                    
                    PowerupNameEnum = (PowerUpName)Enum.Parse(typeof(PowerUpName),PowerupName,true);
                } catch (Exception e) {
                    UnityEngine.Debug.LogError("Error on deserializing the Powerup. Value[" + PowerupName + "]. error: " + e);
                }

            }
        }

        public Item[]           ItemList;

        public string Serialize()
        {
            return JsonUtility.ToJson(this,true);   
        }

        

        /// <summary>
        /// Parses a JSON string directly and bypasses the persisted file.
        /// </summary>
        public static JsonSerializer Load(string sJson)
        {
            JsonSerializer mData = JsonUtility.FromJson<JsonSerializer>(sJson);
            return mData;
        }

        /// <summary>
        /// Reads through PersistentData. When that yields null, it returns a fresh serializer whose
        /// ItemList is null.
        /// </summary>
        public JsonSerializer Load()
        {
            JsonSerializer data = Read<JsonSerializer>();
            if (data == null)
                return new JsonSerializer();
            return data;
        }

        public void Save()
        {
            Write();
        }

        public void Clear()
        {
            DeleteXML();
        }
    }

    [Serializable]
    public enum Category
    {
        Upgradable      = 0,
        Consumable      = 1,
        Permanent       = 2,
        /// <summary>
        /// Marks the absence of a category.
        /// </summary>
        NONE            = -1,
    }
}
