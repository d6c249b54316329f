/*
 * Writes a bool property as the text True or False and reads back only those two exact spellings;
 * any other text, e.g. true in lower case, makes DeserializeBool throw mfXmlException.
 */
using System.Reflection;
using System.Ext.Xml;
using System.Xml;

namespace mfXmlSerializer {
  public class mfMapBooleanElement : mfMapBaseElement {

    public mfMapBooleanElement(mfMapBaseElement baseElement) : base( baseElement.Name, baseElement.SetMethod, baseElement.GetMethod, baseElement.ChildMap ) {
    }

    protected override void SerializeElement(XmlWriter xmlWriter, object source) {
      
      bool value = (bool)GetMethod.Invoke(source, null);
      
      xmlWriter.WriteElementStringIfNotNull( Name, value.SerializeAsString() );
    }

    protected override void DeserializeElement(XmlReader xmlReader, object target) {
      
      // Steps from the start tag to its text; an element with no text node returns without setting
      // the property.
      xmlReader.Read();
      if ( xmlReader.IsNotNodeTextType( this ) ) 
			{
				return;
			}
      bool value = xmlReader.Value.DeserializeBool();
      
      SetElement( xmlReader, target, value );
    }


  }
}
