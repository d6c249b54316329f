/*
 * Writes a DateTime property as text in a fixed date-and-time pattern and parses it back with
 * ConvertToDateTime, which also accepts fractional seconds and a zone suffix but drops them.
 */
using System;
using System.Reflection;
using System.Ext.Xml;
using System.Xml;

namespace mfXmlSerializer {
  public class mfMapDateTimeElement : mfMapBaseElement {

    /// <summary>
    /// Four-digit year, month and day, a literal T, then 24-hour time with whole seconds.
    /// </summary>
    private const string C_STR_DATETIMEFORMAT = "yyyy-MM-ddTHH:mm:ss";

    public mfMapDateTimeElement(mfMapBaseElement baseElement) : base( baseElement.Name, baseElement.SetMethod, baseElement.GetMethod, baseElement.ChildMap ) {
    }

    protected override void SerializeElement(XmlWriter xmlWriter, object source) {
      
      // ToString(string) is looked up by reflection on the property type and given this pattern.
      var toStringMethod = this.ElementType.GetMethod("ToString", new Type[]{ typeof(string) });
      
      var dateTime = this.GetMethod.Invoke(source, null);
      var strSerializedDate = toStringMethod.Invoke(dateTime, new object[]{C_STR_DATETIMEFORMAT});
      
      xmlWriter.WriteElementStringIfNotNull( Name, strSerializedDate.ToString() );
    }
    
    protected override void DeserializeElement(XmlReader xmlReader, object target) {

      xmlReader.Read();

      if ( xmlReader.IsNotNodeTextType( this ) )
        return;
        
      DateTime rawDateTime = xmlReader.Value.ConvertToDateTime();
      
      this.SetElement( xmlReader, target, rawDateTime );
    }

    
  }
}
