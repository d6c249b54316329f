/*
 * Reader position checks and a guarded write used by the maps and elements while they walk the
 * XML.
 */
using System.Ext.Xml;
using System.Xml;

namespace mfXmlSerializer {
  public static class mfXmlExtensions {

    public static void AssertIfMapIsInvalid(this XmlReader xmlReader, mfSerializationMap map) {

      if ( xmlReader.Name != map.Name || xmlReader.NodeType != XmlNodeType.Element )
        throw new mfXmlException("no '" + map.Name + "' element found");
    }

    /// <summary>
    /// Returns true instead of throwing, so callers can treat an absent element as a skip.
    /// </summary>
    public static bool IsElementInvalid(this XmlReader xmlReader, mfMapBaseElement mapElement) {

      if ( xmlReader.Name != mapElement.Name || xmlReader.NodeType != XmlNodeType.Element )
        return true;
      else
        return false;
    }

    /// <summary>
    /// True for any node other than text, e.g. an end tag when the element has no content.
    /// </summary>
    public static bool IsNotNodeTextType( this XmlReader xmlReader, mfMapBaseElement mapElement ) {

      if ( xmlReader.NodeType != XmlNodeType.Text )
        return true;
      else
        return false;
    }

    public static void AssertIfEndElementIsInvalid( this XmlReader xmlReader, mfMapBaseElement mapElement ) {

      if ( xmlReader.Name != mapElement.Name || xmlReader.NodeType != XmlNodeType.EndElement )
        throw new mfXmlException("no '" + mapElement.Name + "' end-element found");
    }
    
    /// <summary>
    /// A null value writes nothing, which is how null properties are left out of the XML; an empty
    /// string still produces an empty element, while an empty name throws.
    /// </summary>
    public static void WriteElementStringIfNotNull( this XmlWriter xmlWriter, 
                                                    string localName, 
                                                    string value ) {
           
       if ( value == null )
         return;
       
       if ( localName.IsNullOrEmpty() )
         throw new mfXmlException("WriteElement localName is null or empty");
         
       xmlWriter.WriteElementString( localName, value );
    }
  }

}
