/*
 * Reader and writer checks that keep the forward-only XML walk aligned with a serialization map.
 * The Assert methods throw mfXmlException when the reader is not on the expected start or end
 * element. The Is methods return a flag so the caller can skip or stop. The writer helper leaves
 * out elements whose value is null.
 */
namespace mfXmlSerializer
{
    using System.Xml;
    using System.Ext.Xml;

    /// <summary>
    /// Extensions 4 XmlReader/XmlWriter helper functions
    /// </summary>
    public static class mfXmlExtensions
    {
        public
        static void AssertIfMapIsInvalid(this XmlReader xmlReader, mfSerializationMap map)
        {
            // The element must be a start element named after the type's simple Name, which is the
            // name SerializeMap writes.
            if(xmlReader.Name != map.TargetType.Name ||
                (xmlReader.NodeType != XmlNodeType.Element))
                    throw new mfXmlException
                        ("no '" + map.TargetType.Name + "' element found");
        }

        public
        static bool IsElementInvalid(this XmlReader xmlReader, mfMapElement mapElement)
        {
            // True means the current node is not this property's start element. Deserialize then
            // returns without moving the reader.
            if (xmlReader.Name != mapElement.Name ||
                xmlReader.NodeType != XmlNodeType.Element)
                return true;
            
            return false;
        }

        public
        static bool IsNotNodeTextType(this XmlReader xmlReader, mfMapElement mapElement)
        {
            // The map element argument is not consulted; only the node type decides.
            if (xmlReader.NodeType != XmlNodeType.Text)
                return true;
            
            return false;
        }

        public static void AssertIfEndElementIsInvalid(this XmlReader xmlReader, mfMapElement mapElement)
        {
            if (xmlReader.Name != mapElement.Name || 
                xmlReader.NodeType != XmlNodeType.EndElement)
                throw new mfXmlException
                    ("no '" + mapElement.Name + "' end-element found");
        }
        
        public
        static void WriteElementStringIfNotNull(this System.Ext.Xml.XmlWriter xmlWriter, string localName, string value)
        {
            // Null is checked before the name, so a null value writes nothing at all. On reading,
            // the missing element just fails the name match for that property.
            if (value == null)
                return;
            
            if (localName.IsNullOrEmpty())
                throw new mfXmlException("WriteElement localName is null or empty");
            
            xmlWriter.WriteElementString(localName, value);
        }
    }
}
