/*
 * Loads and saves the BoaCompra store settings as an XML document rooted at BoaCompraConfig, and
 * serves them to the store through IRenrenorAsyncStoreConfig. FromXml requires the enabled flag,
 * checkout URL, accepted currencies and game ID, throwing ArgumentException when one is missing or
 * unreadable. Player tags are optional. ToXmlDocument writes the same elements back in a form
 * FromXml reads again. It relies on FromXml having run first, because PlayerTags is only assigned
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solmevio.Utils.Extensions;
using Solmevio.XML;
using UnityEngine;

namespace Solmevio.AsyncStore
{
    public class RenrenorBoaCompraConfig : XmlDataObject, IRenrenorAsyncStoreConfig
    {
        private const string ACCEPTED_CURRENCIES_XML_ELEMENT = "AcceptedCurrencies";
        private const string CHECKOUT_URL_XML_ELEMENT = "BoaCompraCheckoutURL";
        private const string ENABLED_XML_ELEMENT = "BoaCompraEnabled";
        private const string GAME_ID_XML_ELEMENT = "GameID";
        private const string PLAYER_TAGS_XML_ELEMENT = "PlayerTags";
        private const string ROOT_XML_ELEMENT = "BoaCompraConfig";

        private bool m_bEnabled;
        private RenrenorAsyncStoreCurrency m_eAcceptedCurrencies;
        private int m_iGameId;

        string m_sBoaCompraCheckoutURL;
        string m_sBoaCompraOrderURL;
        string m_sBoaCompraSecret;
        string m_sPackageName;

        public RenrenorAsyncStoreCurrency AcceptedCurrencies
        {
            get { return m_eAcceptedCurrencies; }
        }

        public string AsyncStoreCheckoutURL
        {
            get { return m_sBoaCompraCheckoutURL; }
        }

        public bool Enabled
        {
            get { return m_bEnabled; }
        }

        public int GameID
        {
            get { return m_iGameId; }
        }

        public List<string> PlayerTags
        {
            get;
            private set;
        }

        public override void FromXml(System.Xml.Linq.XDocument pDocument)
        {
            // A document without a BoaCompraConfig root gives null here, and the next Element call
            // then throws NullReferenceException instead of ArgumentException.
            System.Xml.Linq.XElement pRoot = pDocument.Element(ROOT_XML_ELEMENT);

            //  Try to get enabled parameter
            System.Xml.Linq.XElement pElement = pRoot.Element(ENABLED_XML_ELEMENT);
            if (pElement != null)
            {
                // bool.TryParse accepts "true" or "false" in any letter case; anything else, such
                // as "1", is rejected with an exception.
                if (bool.TryParse(pElement.Value, out m_bEnabled) == false)
                {
                    throw new ArgumentException(
                        "[RenrenorBoaCompraConfig] Failed to read the {0} property.".FormatString(ENABLED_XML_ELEMENT));
                }
            }
            else
            {
                throw new ArgumentException(
                    "[RenrenorBoaCompraConfig] {0} property not defined in RenrenorBoaCompraConfig.xml.".FormatString(ENABLED_XML_ELEMENT));
            }

            //  Get checkout URL
            pElement = pRoot.Element(CHECKOUT_URL_XML_ELEMENT);
            if (pElement != null)
            {
                // The URL is taken as is, without checks; Buy appends the order query string
                // directly after it.
                m_sBoaCompraCheckoutURL = pElement.Value;
            }
            else
            {
                throw new ArgumentException(
                    "[RenrenorBoaCompraConfig] {0} property not defined in RenrenorBoaCompraConfig.xml.".FormatString(CHECKOUT_URL_XML_ELEMENT));
            }

            pElement = pRoot.Element(ACCEPTED_CURRENCIES_XML_ELEMENT);
            if (pElement != null)
            {
                // Enum.Parse reads one flag name or comma-separated names, such as "EURO, REAL",
                // and combines them. An unknown or wrongly cased name makes it throw
                // ArgumentException.
                m_eAcceptedCurrencies = (RenrenorAsyncStoreCurrency)Enum.Parse(typeof(RenrenorAsyncStoreCurrency), pElement.Value);
            }
            else
            {
                throw new ArgumentException(
                    "[RenrenorBoaCompraConfig] {0} not defined in RenrenorBoaCompraConfig.xml.".FormatString(ACCEPTED_CURRENCIES_XML_ELEMENT));
            }

            pElement = pRoot.Element(GAME_ID_XML_ELEMENT);
            if (pElement != null)
            {
                m_iGameId = 0;
                // Text that int.TryParse rejects, such as "12a", throws ArgumentException.
                if (int.TryParse(pElement.Value.ToString(), out m_iGameId) == false)
                {
                    throw new ArgumentException(
                        "[RenrenorBoaCompraConfig] {0} format is no valid in RenrenorBoaCompraConfig.xml.".FormatString(GAME_ID_XML_ELEMENT));
                }
            }
            else
            {
                throw new ArgumentException(
                    "[RenrenorBoaCompraConfig] {0} is not defined in RenrenorBoaCompraConfig.xml.".FormatString(GAME_ID_XML_ELEMENT));
            }

            pElement = pRoot.Element(PLAYER_TAGS_XML_ELEMENT);
            // Tags may be separated by spaces, commas or both, and empty pieces are dropped, so
            // "beta, vip" gives [beta, vip]. A missing element gives an empty list, which
            // CanShowStore treats as open to any player who sends a tag array.
            if (pElement != null)
            {
                //  space or comma separeted values in player tags xml element. 
                PlayerTags = new List<string>(pElement.Value.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            else
            {
                PlayerTags = new List<string>();
            }
        }

        public override System.Xml.Linq.XDocument ToXmlDocument()
        {
            System.Xml.Linq.XElement pEnabledXML = new System.Xml.Linq.XElement(ENABLED_XML_ELEMENT);
            // bool.ToString writes "True" or "False", which the case-insensitive parse on load
            // reads back.
            pEnabledXML.Value = m_bEnabled.ToString();

            System.Xml.Linq.XElement pCheckoutURLXML = new System.Xml.Linq.XElement(CHECKOUT_URL_XML_ELEMENT);
            pCheckoutURLXML.Value = m_sBoaCompraCheckoutURL;

            System.Xml.Linq.XElement pCurrenciesXML = new System.Xml.Linq.XElement(ACCEPTED_CURRENCIES_XML_ELEMENT);
            // ValuesToString writes the flag names joined by ", ", the same form Enum.Parse
            // combines on load.
            pCurrenciesXML.Value = m_eAcceptedCurrencies.ValuesToString();

            System.Xml.Linq.XElement pGameIdXML = new System.Xml.Linq.XElement(GAME_ID_XML_ELEMENT);
            pGameIdXML.Value = m_iGameId.ToString();

            System.Xml.Linq.XElement pPlayerTagsXML = new System.Xml.Linq.XElement(PLAYER_TAGS_XML_ELEMENT);
            // Joined with commas, one of the two separators the load split accepts.
            pPlayerTagsXML.Value = string.Join(",", PlayerTags.ToArray());

            // GameID is written first, but FromXml looks each element up by name, so element order
            // does not matter on reading.
            return new System.Xml.Linq.XDocument(new System.Xml.Linq.XElement(ROOT_XML_ELEMENT, pGameIdXML, pEnabledXML, pCheckoutURLXML, pCurrenciesXML, pPlayerTagsXML));
        }
    }
}
