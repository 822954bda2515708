/*
 * Contract for objects that load from and save to XML, as text or as an XDocument.
 */
using System.Xml.Linq;

namespace Solmevio.XML
{
    public interface IXmlObject
    {
        void FromXml(XDocument pDocument);

        void FromXml(string sDocument);

        string ToXmlText();

        XDocument ToXmlDocument();
    }
}
