/*
 * Placeholder that the map creator puts in a map for each non-ArrayList property until
 * DetermineSerializationStrategy replaces it; both operations throw NotSupportedException.
 */
using System;
using System.Ext.Xml;
using System.Xml;

namespace mfXmlSerializer {
  public class mfMapCreationElement : mfMapBaseElement {

    public mfMapCreationElement(string name) : base( name ) {
    }

    protected override void SerializeElement(XmlWriter xmlWriter, object source) {

      throw new NotSupportedException();
    }

    protected override void DeserializeElement(XmlReader xmlReader, object target) {
      
      throw new NotSupportedException();
    }


  }
}
