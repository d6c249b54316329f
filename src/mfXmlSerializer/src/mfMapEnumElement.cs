/*
 * Stores an enum property as integer text in the XML and reads it back as an int that is passed to
 * the setter.
 */
using System.Reflection;
using System.Ext.Xml;
using System.Xml;

namespace mfXmlSerializer {
  public class mfMapEnumElement : mfMapBaseElement {

    public mfMapEnumElement(mfMapBaseElement baseElement) : base( baseElement.Name, baseElement.SetMethod, baseElement.GetMethod, baseElement.ChildMap ) {
    }

    protected override void SerializeElement(XmlWriter xmlWriter, object source) {
      
      object rawValue = GetMethod.Invoke(source, null);
      
      string value = rawValue.ToString();
      
      // If the value's text is not an integer, the first public field of the enum type, read from
      // the boxed value, is written instead.
      if ( !value.IsNumber() )
        value = ElementType.GetFields()[0].GetValue( rawValue ).ToString();
      
      xmlWriter.WriteElementStringIfNotNull( Name, value );
      
    }

    protected override void DeserializeElement(XmlReader xmlReader, object target) {
      
      xmlReader.Read();
      
      if ( xmlReader.IsNotNodeTextType( this ) )
        return;
        
      int enumNumberValue = xmlReader.Value.DeserializeEnumAsStringNumber();
      
      SetElement( xmlReader, target, enumNumberValue );
      
    }


  }
}
