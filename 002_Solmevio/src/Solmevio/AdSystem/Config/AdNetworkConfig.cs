/*
 * Holds one ad network's settings: a priority and a cooldown, both clamped to zero or more, a map
 * from zone names to zone ids, and an optional XML element whose named child values are read on
 * demand.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace Solmevio.AdSystem.Config
{
    public class AdNetworkConfig
    {
        private XElement m_pRootNode;

        public AdNetworkConfig(int iPriority, float fNetworkCd, XElement pRootNode = null)
        {
            this.Zones = new Dictionary<string, string>();
            this.m_pRootNode = pRootNode;

            this.Priority = Mathf.Max(0, iPriority);
            this.NetworkCooldown = Mathf.Max(0.0f, fNetworkCd);
        }

        public Dictionary<string, string> Zones
        {
            get;
            private set;
        }

        public int Priority
        {
            get;
            private set;
        }

        public float NetworkCooldown
        {
            get;
            private set;
        }

        public void AddZone(string sZoneName, string sZoneId)
        {
            // A duplicate zone name is ignored, so the first id registered for a name is kept.
            if (!this.Zones.ContainsKey(sZoneName))
            {
                this.Zones.Add(sZoneName, sZoneId);
            }
        }

        public void RemoveZone(string sZoneName)
        {
            if (this.Zones.ContainsKey(sZoneName))
            {
                this.Zones.Remove(sZoneName);
            }
        }

        /// <summary>
        /// Gets the configuration value.
        /// </summary>
        /// <returns>The configuration value.</returns>
        /// <param name="sKey">The key for the XML tag of the configuration for the network service.</param>
        public string GetConfigValue(string sKey)
        {
            if (this.m_pRootNode != null)
            {
                XElement pNode = this.m_pRootNode.Element(sKey);
                if (pNode != null)
                {
                    return pNode.Value;
                }
            }
            // Returns an empty string both when no XML node was given and when the tag is absent,
            // so callers cannot tell those cases from an empty tag.
            return string.Empty;
        }
    }
}
