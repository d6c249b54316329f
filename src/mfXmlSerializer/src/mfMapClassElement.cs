/*
 * Maps a property whose type is a custom class by handing it to its child map. The child map
 * carries the same name as this element, so it writes and reads the element's own start and end
 * tags and this class adds none.
 */
using System;
using System.Ext.Xml;
using System.Reflection;
using System.Xml;

namespace mfXmlSerializer {
  public class mfMapClassElement : mfMapBaseElement {

    public mfMapClassElement(string name) : base( name ) {
      
    }

    public mfMapClassElement(mfMapBaseElement baseElement) : base( baseElement.Name, baseElement.SetMethod, baseElement.GetMethod, baseElement.ChildMap ) {
      
    }

    protected override void SerializeElement(XmlWriter xmlWriter, object source) {
      
      this.Check4ChildMap();

      // A null nested object produces no XML at all.
      var nestedElement = GetMethod.Invoke(source, null);
      
      if ( nestedElement == null )
        return;

      //recursive call
      ChildMap.SerializeMap( xmlWriter, nestedElement );
      
    }

    protected override void DeserializeElement(XmlReader xmlReader, object target) {
      
      xmlReader.IsElementInvalid( this );
      
      this.Check4ChildMap();
      
      object parent = target;
      target = GetMethod.Invoke(target, null);
      
      // A missing nested object is created with its parameterless constructor and stored through
      // the setter before it is filled.
      if ( target == null ) {
        target = ElementType.CreateInstance( new Type[]{}, new object[]{} );
        SetMethod.Invoke( parent, new object[]{ target } );
      }
      
      //recursive call
      ChildMap.DeserializeMap(xmlReader, target);
      xmlReader.Read();
    }




  }
}
