/*
 * Static helpers that turn objects into XML text with XmlSerializer and back. Serialize and Load
 * catch failures, log them with Debug.LogError, and return an empty string or default(T) instead
 * of throwing. File reading in LoadFromFile happens outside that handling.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
namespace Solmevio.XML
{
	public class XmlSerializerHelper
	{
		public static string Serialize<T>(T value)
		{
			if (value == null)
			{
				// A null value gives an empty string, the same result as a failed serialization.
				return string.Empty;
			}
			string result;
			try
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
				StringWriter stringWriter = new StringWriter();
				XmlWriter xmlWriter = XmlWriter.Create(stringWriter);
				xmlSerializer.Serialize(xmlWriter, value);
				string value2 = stringWriter.ToString();
				xmlWriter.Close();
				result = XmlSerializerHelper.IndentedNewWSDLString(value2);
				return result;
			}
			catch (Exception ex)
			{
				// Prefers the inner exception's message, which holds the underlying cause when
				// XmlSerializer wraps one.
				Debug.LogError((ex.InnerException != null) ? ex.InnerException.Message : ex.Message);
			}
			result = string.Empty;
			return result;
		}
		public static string IndentedNewWSDLString(string sXmlValue)
		{
			// Returns its input unchanged.
			return sXmlValue;
		}
		public static T LoadFromFile<T>(string FileName)
		{
			// Read errors, such as a missing file, reach the caller, because this call is outside
			// Load's try block.
			string text = File.ReadAllText(FileName);
			return XmlSerializerHelper.Load<T>(text);
		}
		public static T Load<T>(string sStringXML)
		{
			try
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
				StringReader textReader = new StringReader(sStringXML);
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.XmlResolver = null;
				XmlReader xmlReader = XmlReader.Create(textReader, settings);
				// Convert.ChangeType returns the deserialized object as-is when it is already of
				// type T.
				return (T)((object)Convert.ChangeType(xmlSerializer.Deserialize(xmlReader), typeof(T)));
			}
			catch (Exception ex)
			{
				Debug.LogError("Loading file.. " + ex.Message);
				Debug.LogError("sStringXML: " + sStringXML);
				if (ex.InnerException != null)
				{
					Debug.LogError(ex.InnerException.ToString());
				}
			}
			// Reached only after a failure: null for reference types, zero values for structs.
			return default(T);
		}
	}
}
