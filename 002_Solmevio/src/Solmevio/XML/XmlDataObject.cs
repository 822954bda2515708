/*
 * Base class for objects that read and write themselves as XML. FromXml(string) parses the text
 * into an XDocument and passes it to the subclass's FromXml(XDocument). ToXmlText asks the
 * subclass for ToXmlDocument and writes it out as a string. The protected helpers convert element
 * or attribute text into typed values, and most of them throw on text they cannot parse.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
namespace Solmevio.XML
{
	public abstract class XmlDataObject : IXmlObject
	{
		public void FromXml(string sDocument)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			// With no resolver set, external references in the text are not fetched.
			// IgnoreWhitespace drops whitespace-only nodes before loading.
			settings.XmlResolver = null;
			settings.IgnoreWhitespace = true;
			XDocument pDocument;
			using (XmlReader reader = XmlReader.Create(new StringReader(sDocument), settings))
			{
				pDocument = XDocument.Load(reader);
			}
			this.FromXml(pDocument);
		}
		public abstract void FromXml(XDocument pDocument);
		public string ToXmlText()
		{
			StringWriter stringWriter = new StringWriter();
			// SaveOptions.None writes indented output.
			this.ToXmlDocument().Save(stringWriter, SaveOptions.None);
			return stringWriter.ToString();
		}
		public abstract XDocument ToXmlDocument();
		protected int GetInt(XElement pElement)
		{
			// Value joins all descendant text. int.Parse throws on non-numeric or out-of-range
			// text, such as "3000000000".
			return int.Parse(pElement.Value);
		}
		protected int GetInt(XAttribute pAttribute)
		{
			return int.Parse(pAttribute.Value);
		}
		protected float GetFloat(XElement pElement)
		{
			// float.Parse reads the text with the current culture's number format.
			return float.Parse(pElement.Value);
		}
		protected float GetFloat(XAttribute pAttribute)
		{
			return float.Parse(pAttribute.Value);
		}
		protected bool GetBool(XElement xElement)
		{
			return bool.Parse(xElement.Value);
		}
		protected string GetString(XElement xElement)
		{
			return xElement.Value;
		}
		protected string GetString(XAttribute xAttribute)
		{
			return xAttribute.Value;
		}
		protected T GetEnum<T>(XElement xElement) where T : struct, IConvertible
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}
			Type typeFromHandle = typeof(T);
			if (!typeFromHandle.IsEnum)
			{
				return default(T);
			}
			// Enum.Parse accepts a member name or its number and throws on anything else. For
			// Direction, both "Forward" and "1" give Forward.
			return (T)((object)Enum.Parse(typeFromHandle, xElement.Value));
		}
		protected T GetMultiValuedEnum<T>(XElement xElement) where T : struct, IConvertible
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}
			Type typeFromHandle = typeof(T);
			// Enum.IsDefined with a string matches one declared name exactly and is
			// case-sensitive. Anything else returns default(T), the zero value, instead of
			// throwing. For HashType, unknown text gives MD5.
			if (Enum.IsDefined(typeFromHandle, xElement.Value))
			{
				return (T)((object)Enum.Parse(typeFromHandle, xElement.Value));
			}
			return default(T);
		}
	}
}
