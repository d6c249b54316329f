/*
 * Handles properties of System types other than bool and DateTime: the value's ToString text is
 * written, and on reading ConvertToElementType turns the text back into string, int, double, bool
 * or CultureInfo, throwing for any other type.
 */
using System.Ext.Xml;
using System.Reflection;
using System.Xml;

namespace mfXmlSerializer {
  public class mfMapSimpleElement : mfMapBaseElement {

    public mfMapSimpleElement(mfMapBaseElement baseElement) : base( baseElement.Name, baseElement.SetMethod, baseElement.GetMethod, baseElement.ChildMap ) {}

    protected override void SerializeElement(XmlWriter xmlWriter, object source) {
      
      object value = GetMethod.Invoke( source, null );
      
      // A null value writes no element.
      xmlWriter.WriteElementStringIfNotNull( Name, ( value != null? value.ToString() : null ) );
    }

    protected override void DeserializeElement(XmlReader xmlReader, object target) {
      
      xmlReader.Read();
      
      if ( xmlReader.IsNotNodeTextType( this ) )
        return;

      object convertedValue = xmlReader.Value.ConvertToElementType( this );
      
      SetElement( xmlReader, target, convertedValue );
    }



  }
}
