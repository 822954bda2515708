/*
 * Base for classes that read typed settings out of one XmlNode given through SetXmlNode before any
 * getter runs. Attribute getters look on the node itself, or on the document element when the node
 * is an XmlDocument; element getters read the first child element of the given name; array and
 * list getters collect every direct child element with that name. A missing attribute or single
 * element gives the caller's default.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System;
using Solmevio.Utils.Extensions;

namespace Solmevio.XML
{
	public abstract class BaseXMLData
	{
		protected XmlNode m_pNode;

		public virtual void SetXmlNode( XmlNode pNode )
		{
			m_pNode = pNode;
		}

		protected int GetIntAttribute( string sAttribute, int iDefault = 0 )
		{
			int retInt = iDefault;
			
			XmlAttribute xmlAttribute = GetXmlAttribute(sAttribute);
			
			if( xmlAttribute != null )
			{
				// If the attribute exists but is not a valid int, TryParse leaves 0 in retInt, so
				// the result is 0 rather than iDefault; the float getters and GetInt behave the
				// same way.
				int.TryParse(xmlAttribute.Value, out retInt);
			}

			return retInt;
		}
		
		protected float GetFloatAttribute( string sAttribute, float fDefault = 0f )
		{
			float retFloat = fDefault;
			
			XmlAttribute xmlAttribute = GetXmlAttribute(sAttribute);
			
			if( xmlAttribute != null )
			{
				float.TryParse(xmlAttribute.Value, out retFloat);
			}
			
			return retFloat;
		}
		
		protected bool GetBoolAttribute( string sAttribute, bool bDefault = false )
		{
			bool retBool = bDefault;
			
			XmlAttribute xmlAttribute = GetXmlAttribute(sAttribute);
			
			if( xmlAttribute != null )
			{
				// Uses the same text rules as GetBool, so an unrecognized value gives false, not
				// bDefault.
				retBool = ParseBoolValue(xmlAttribute.InnerText);
			}

			return retBool;
		}
		
		protected string GetStringAttribute( string sAttribute, string sDefault = null )
		{
			string retString;
			
			XmlAttribute xmlAttribute = GetXmlAttribute(sAttribute);
			
			if( xmlAttribute != null )
			{				
				retString = xmlAttribute.Value;
			}
			else
			{
				// The default applies only to a missing attribute; an empty attribute returns an
				// empty string.
				retString = sDefault;
			}
			
			return retString;
		}
		
		protected bool HasNode(string sKey)
		{
			bool bRet = false;
			
			if( m_pNode != null )
			{
				// The indexer finds the first child element with this exact name, so only direct
				// children count.
				if( m_pNode[sKey] != null )
				{
					bRet = true;
				}
			}
			
			return bRet;
		}
		
        protected bool GetBool(string sKey, bool bDefault = false)
		{
			bool retBool = bDefault;

			if(m_pNode != null)
			{
				XmlElement xmlNode = (XmlElement)m_pNode[sKey];
				
				if(xmlNode != null)
				{
                    string sValue = xmlNode.InnerText;
                    retBool = ParseBoolValue(sValue);
                }
			}

			return retBool;
		}
		
		protected float GetFloat(string sKey, float fDefault = 0f)
		{
			float retFloat = fDefault;
			
			if(m_pNode != null)
			{
				XmlElement xmlNode = (XmlElement)m_pNode[sKey];
				
				if(xmlNode != null)
				{
					float.TryParse(xmlNode.InnerText, out retFloat);
				}
			}

			return retFloat;
		}
		
		protected int GetInt(string sKey, int iDefault = 0)
		{
			int retInt = iDefault;
			
			if(m_pNode != null)
			{
				XmlElement xmlNode = (XmlElement)m_pNode[sKey];

				if(xmlNode != null)
				{
					int.TryParse(xmlNode.InnerText, out retInt);
				}
			}
			
			return retInt;
		}
		
		protected T GetEnum<T>(string sKey, T eDefault) where T : struct, IComparable, IConvertible, IFormattable
		{
			T retEnum = eDefault;
			if(m_pNode != null)
			{				
				Type type = typeof(T);
				if (!type.IsEnum)
				{
					return eDefault;
				}
				XmlElement xmlNode = (XmlElement)m_pNode[sKey];
				if(xmlNode != null)
				{
					string sTrimmed = xmlNode.InnerText.Trim();
					// Only an exact, case-sensitive member name after trimming is accepted; a
					// numeric string such as "2" or a differently cased name keeps eDefault.
					if (Enum.IsDefined(type, sTrimmed))
					{
						retEnum = (T)Enum.Parse(type, sTrimmed);
					}
				}
			}
			return retEnum;
		}
		
		protected string GetString(string sKey, string sDefault = null)
		{
			string retString = sDefault;
			if(m_pNode != null)
			{
				XmlElement xmlNode = (XmlElement)m_pNode[sKey];
				if(xmlNode != null)
				{
					retString = xmlNode.InnerText;
				}
			}

			return retString;
		}
		
		protected float[] GetFloatArray(string sKey, float[] vDefault = null)
		{
			float[] retVal = vDefault;
			if(m_pNode != null)
			{
				List<XmlNode> lXmlNodes = SelectNodes( sKey );
				
				// Once a node is set the array is rebuilt from matching children, so no matches
				// give an empty array rather than vDefault and an unparsable entry becomes 0:
				// children 1, x, 3 under key v give [1, 0, 3].
				retVal = new float[lXmlNodes.Count];
				
				for( int i = 0; i < lXmlNodes.Count; ++i )
				{
					string sVal = lXmlNodes[i].InnerText;
					float fVal;
					if(!float.TryParse( sVal, out fVal ))
					{
						fVal = 0f;
					}
					
					retVal[i] = fVal;
				}
			}
			
			return retVal;
		}
		
		protected int[] GetIntArray(string sKey, int[] vDefault = null)
		{
			int[] retVal = vDefault;
			if(m_pNode != null)
			{
				List<XmlNode> lXmlNodes = SelectNodes( sKey );
				
				retVal = new int[lXmlNodes.Count];
				
				for( int i = 0; i < lXmlNodes.Count; ++i )
				{
					string sVal = lXmlNodes[i].InnerText;
					int iVal;
					if(!int.TryParse( sVal, out iVal ))
					{
						iVal = 0;
					}
					
					retVal[i] = iVal;
				}
			}
			
			return retVal;
		}
		
		protected string[] GetStringArray(string sKey, string[] vDefault = null)
		{
			string[] retVal = vDefault;
			if(m_pNode != null)
			{
				List<XmlNode> lXmlNodes = SelectNodes( sKey );
				
				retVal = new string[lXmlNodes.Count];
				
				for( int i = 0; i < lXmlNodes.Count; ++i )
				{
					string sVal = lXmlNodes[i].InnerText;

					retVal[i] = sVal;
				}
			}
			
			return retVal;
		}
		
		protected Vector3 GetVector3(string sKey, Vector3? vDefault = null)
		{
			Vector3 vRet;
			
			if(vDefault.HasValue)
			{
				vRet = vDefault.Value;
			}
			else
			{
				vRet = Vector3.zero;
			}
			
			if(m_pNode != null)
			{
				XmlElement xmlNode = (XmlElement)m_pNode[sKey];
				if(xmlNode != null)
				{
					string sVal = xmlNode.InnerText;
					
					if(sVal != null)
					{
						// Every "f" is stripped and the text is split on commas; a present element
						// discards the default and fills up to three components, so "1.5f,2f"
						// gives pieces "1.5" and "2" with z left at 0.
						string[] vSplit = sVal.Trim().Replace("f",string.Empty).Split(',');
						vRet = Vector3.zero;
						
						for( int i = 0; i < 3; ++i)
						{
							if(vSplit.Length > i)
							{
								vRet[i] = vSplit[i].ToFloat(0f);
							}
						}
					}
				}
			}
			
			return vRet;
		}
		
		/**
		 * Return null when the attribute is not found
		 */ 
		protected XmlAttribute GetXmlAttribute( string sAttribute )
		{
			// m_pNode must already be set, as it is read without a null check; nodes that are
			// neither elements nor a document give null.
			XmlAttribute retAttribute = null;
			
			// first we check if the node has attributes (XmlElement and XmlAttribute)
			if( m_pNode.Attributes != null)
			{
				retAttribute = m_pNode.Attributes[ sAttribute ];
			}
			else if (m_pNode is XmlDocument)
			{
				//reading attributes from XmlDocument
				XmlDocument xd = (XmlDocument)m_pNode;
				retAttribute = xd.DocumentElement.Attributes[ sAttribute ];
			}
			
			return retAttribute;         
		}
				
		protected List<XmlNode> SelectNodes( string sKey )
		{
			List<XmlNode> retList = new List<XmlNode>(4);
			
			XmlNodeList pList = m_pNode.ChildNodes;
            for( int i = 0, iEndJ = pList.Count; i < iEndJ; ++i )
            {
                XmlNode node = pList[i];
                // Only direct children that are elements with this exact qualified name match, in
                // document order; text, comments and deeper descendants are skipped.
                if (node is XmlElement && node.Name == sKey)
                {
                    retList.Add(node);
                }
            }
            
            return retList;
		}
		
		protected List<T> SelectNodesXMLData<T>( string sKey ) where T : BaseXMLData
		{
			List<XmlNode> lXmlNodes = SelectNodes( sKey );
			
			List<T> retList = new List<T>(lXmlNodes.Count);
			
			for(int i = 0; i < lXmlNodes.Count; ++i )
			{
				// Activator.CreateInstance<T> needs T to have a public parameterless constructor;
				// each new instance gets its own matching child node.
				T pTemplate = Activator.CreateInstance<T>();
                pTemplate.SetXmlNode(lXmlNodes[i]);
                retList.Add(pTemplate); 
			}
			
			return retList;
		}

        private bool ParseBoolValue(string sValue)
        {
            bool bResult;

            // bool.TryParse accepts "true" or "false" in any letter case; otherwise only "1" means
            // true, so "0", "yes" or an empty string give false.
            if(bool.TryParse(sValue, out bResult) == false)
            {
                if (sValue == "1")
                {
                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
            }

            return bResult;
        }

	}
}
