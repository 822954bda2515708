/*
 * Builds an ad configuration object from an XML document whose root element is AdSystemConfig. The
 * XDocument constructor reads the sections in a fixed order: first the required conversion rate,
 * then each network child of AdNetworks with its priority, cooldown and Android zones, then every
 * AdEvent element. A missing or unparsable conversion rate throws ArgumentException. An AdEvent
 * lacking EventName or ZoneName is only logged and skipped. The string constructor parses the text
 * and hands the result to the XDocument constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using Solmevio.Utils;

namespace Solmevio.AdSystem.Config
{

    /// <summary>
    /// Ad system configuration that has been deserialized from XML.
	/// </summary>
    public class AdSystemConfig
    {
		public float AdConversionRate { get; set; }
		/// <summary>
		/// Keyed by the text of each event's EventName element.
		/// </summary>
		public Dictionary<string, AdEvent> AdEvents { get; set; }
		/// <summary>
		/// Keyed by the tag name of each network element, such as the text "FooNetwork" for a
		/// FooNetwork element.
		/// </summary>
		public Dictionary<string, AdNetworkConfig> AdNetworks { get; set; }

		public const string XML_KEY_MAX_ADS_PER_DAY = "MaxAdsPerDay";
		public const string XML_KEY_AD_COOLDOWN = "AdCooldown";
		public const string XML_KEY_AD_CONVERSION_RATE = "AdConversionRate";
		public const string XML_KEY_AD_EVENT = "AdEvent";
		public const string XML_KEY_IMPLEMENTATION_NETWORKS = "AdNetworks";

		/// <summary>
		/// Initializes a new instance of the <see cref="AdSystemConfig"/> class.
		/// </summary>
		/// <param name="sXml">XML string that is to be deserialized.</param>
        public AdSystemConfig( string sXml ) : this( XDocument.Parse( sXml ) )
        {}
        
		/// <summary>
		/// Initializes a new instance of the <see cref="AdSystemConfig"/> class.
		/// </summary>
		/// <param name="pDocument">XDocument to be deserialized.</param>
        public AdSystemConfig( XDocument pDocument )
        {
            // The root must be named AdSystemConfig, because every later lookup goes through pRoot
            // without a null check.
            XElement pRoot = pDocument.Element( "AdSystemConfig" );
            
			//
			// Handle AdConversionRate
			//
			XElement pConversionRateElm = pRoot.Element( XML_KEY_AD_CONVERSION_RATE );
            if( pConversionRateElm != null )
            {
                string sRate = pConversionRateElm.Value;
                float fRate = -1f;
                // The rate is parsed with the invariant culture, so "0.5" reads the same
                // whatever the device locale.
                if( float.TryParse( sRate, NumberStyles.Float, CultureInfo.InvariantCulture, out fRate ) )
                {
				    AdConversionRate = fRate;
                }
                else
                {
                    throw new ArgumentException("[AdSystemConfig] Failed to read the AdConversionRate property.");
                }
            }
            else
            {
                throw new ArgumentException("[AdSystemConfig] AdConversionRate property not defined in the AdSystemConfig.xml file.");
            }
			
			//
			// Handle AdNetworks
			//
			Dictionary<string, AdNetworkConfig> dictNetworks = new Dictionary<string, AdNetworkConfig>();
			XElement pNetworksElm = pRoot.Element( XML_KEY_IMPLEMENTATION_NETWORKS );
			// The AdNetworks element is required here, since its children are enumerated without a
			// null check.
			foreach( XElement pNetworkElm in pNetworksElm.Elements() )
			{
				// The match is case-sensitive and only needs the substring, so FooNetwork and
				// NetworkB are read and a Settings child is skipped.
				if(!pNetworkElm.Name.ToString().Contains("Network")) continue;
				
				IEnumerator<XElement> androidZonesIE = null;
				// Only the first AdZones-named child counts; the break leaves androidZonesIE
				// positioned before that child's zone elements.
				IEnumerator<XElement> networksIE = pNetworkElm.Elements().GetEnumerator();
				while(networksIE.MoveNext())
				{
					XElement child = networksIE.Current;
					if(child.Name.ToString() == "AndroidZones")
					{
						androidZonesIE = child.Elements().GetEnumerator();
						break;
					}
				}

				// An absent Priority leaves Int32.MaxValue. A present but unparsable one becomes
				// 0, because TryParse writes 0 to its out value on failure. The same happens to
				// the cooldown below.
				int iPriority = Int32.MaxValue;
				float fNetworkCooldown = 0;
				XElement priorityElm = pNetworkElm.Element("Priority");
				if(priorityElm != null)
				{
					Int32.TryParse(priorityElm.Value, out iPriority);
				}
				XElement pNetworkCooldownElm = pNetworkElm.Element("NetworkCooldown");
				if( pNetworkCooldownElm != null )
				{
                    float.TryParse( pNetworkCooldownElm.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fNetworkCooldown );
				}
				AdNetworkConfig pNetwork = new AdNetworkConfig(iPriority, fNetworkCooldown, pNetworkElm);

				if( androidZonesIE != null )
				{
					while( androidZonesIE.MoveNext() )
					{
						XElement pZoneElm = androidZonesIE.Current;
						// Zone children whose name string contains "#com" are not added. Every
						// other zone is added by tag name with its trimmed text.
						if( pZoneElm.Name.ToString().Contains("#com") )
						{
							continue;
						}
						pNetwork.AddZone( pZoneElm.Name.ToString(), pZoneElm.Value.Trim() );
					}
				}

				string sNetworkName = pNetworkElm.Name.ToString();
				// Add throws ArgumentException when two network elements share a tag name, which
				// aborts the whole constructor.
				dictNetworks.Add( sNetworkName, pNetwork );
			}
			AdNetworks = dictNetworks;
			
			//
			// Handle AdEvents
			//
			Dictionary<string, AdEvent> dictEvents = new Dictionary<string, AdEvent>();
			IEnumerator<XElement> pAdEventsIE = pRoot.Elements( XML_KEY_AD_EVENT ).GetEnumerator();
			while( pAdEventsIE.MoveNext() )
			{
				XElement pAdEventElm = pAdEventsIE.Current;
				XElement pNameElement = pAdEventElm.Element( "EventName" );
				if( pNameElement == null )
				{
                    UnityEngine.Debug.LogWarning("[AdSystemConfig] Failed to read the EventName property in one AdEvent.");
					continue;
				}
				
				XElement pZoneNameElm = pAdEventElm.Element( "ZoneName" );
				if( pZoneNameElm == null )
				{
                    UnityEngine.Debug.LogWarning("[AdSystemConfig] Failed to read the ZoneName property in one AdEvent.");
					continue;
				}
				
				AdEvent pAdEvent = new AdEvent( pNameElement.Value, pZoneNameElm.Value );
				
				XElement pRewardElm = pAdEventElm.Element( "RewardInfo" );
				if( pRewardElm != null )
				{
					// A missing RewardName or RewardValue gives a NullReferenceException, and
					// non-integer text gives a FormatException. Either is caught and logged,
					// Reward stays unset, and the event is still added. int.Parse here uses the
					// current culture.
					try
					{
						RewardInfo pRewardInfo = new RewardInfo();
						XElement pRewardNameElm = pRewardElm.Element( "RewardName" );
						pRewardInfo.Name = pRewardNameElm.Value;
					
						XElement pRewardValueElm = pRewardElm.Element( "RewardValue" );
						pRewardInfo.Value = int.Parse( pRewardValueElm.Value );
					
						pAdEvent.Reward = pRewardInfo;
					}
					catch( Exception ex )
					{
                        UnityEngine.Debug.LogWarning("[AdSystemConfig] Failed to read the RewardInfo property in one AdEvent. Exception occurred: " + ex.Message);
					}
				}
				
				XElement pPlayerTagsElm = pAdEventElm.Element( "PlayerTags" );
				if( pPlayerTagsElm != null )
				{
					// The value is split on spaces and commas with empty pieces dropped, so "vip,
					// new" yields ["vip", "new"]. NetworkBlacklist below is split the same way.
					pAdEvent.PlayerTags = pPlayerTagsElm.Value.Split( new char[]{' ', ','}, StringSplitOptions.RemoveEmptyEntries );
				}

				XElement pSegmentsElm = pAdEventElm.Element( "Segments" );
				if( pSegmentsElm != null )
				{
					pAdEvent.Segments = pSegmentsElm.Value;
				}
				
				XElement pNetworkBlacklistElm = pAdEventElm.Element( "NetworkBlacklist" );
				if( pNetworkBlacklistElm != null )
				{
					pAdEvent.NetworkBlacklist = new List<string>(pNetworkBlacklistElm.Value.Split(new char[]{' ', ','}, StringSplitOptions.RemoveEmptyEntries));
				}
				
				int iMaxAdsPerDay = 0;
				XElement pMaxDayElm = pAdEventElm.Element( XML_KEY_MAX_ADS_PER_DAY );
				// MaxAdsPerDay is assigned only when the text parses, so otherwise the AdEvent
				// keeps whatever value it was constructed with.
				if( pMaxDayElm != null && int.TryParse( pMaxDayElm.Value, out iMaxAdsPerDay ) )
				{
					pAdEvent.MaxAdsPerDay = iMaxAdsPerDay;
				}
				
				double cooldown = 0.0;
				XElement pCooldownElm = pAdEventElm.Element( XML_KEY_AD_COOLDOWN );
				// Parsed with the invariant culture, so "30.5" gives 30.5 on any device locale.
				// StartupAdCooldown below follows the same rule.
				if( pCooldownElm != null && double.TryParse( pCooldownElm.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out cooldown ) )
				{
					pAdEvent.AdCooldown = cooldown;
				}

				double startupAdCooldown = 0;
				XElement pStartupAdCooldownElm = pAdEventElm.Element( "StartupAdCooldown" );
				if( pStartupAdCooldownElm != null && double.TryParse( pStartupAdCooldownElm.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out startupAdCooldown ) )
				{
					pAdEvent.StartupAdCooldown = startupAdCooldown;
				}

                XElement pAdPlacement = pAdEventElm.Element("AdPlacement");
                if (pAdPlacement != null)
                {
                    // The text is converted with Fullscreen passed as the fallback value.
                    pAdEvent.AdPlacement = RenrenorGeneralUtility.ConvertEnum<AdPlacement>(pAdPlacement.Value, AdPlacement.Fullscreen);
                }
				
				// A second AdEvent with the same EventName makes Add throw ArgumentException,
				// unlike the skipped malformed events above.
				dictEvents.Add( pNameElement.Value, pAdEvent );
			}
			AdEvents = dictEvents;
        }
    }
}
