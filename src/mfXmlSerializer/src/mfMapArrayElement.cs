/*
 * Map element that DetermineSerializationStrategy chooses for array-typed properties; serializing
 * and deserializing both throw NotImplementedException, so a map holding one fails as soon as it
 * reaches that property.
 */
using System;
using System.Ext.Xml;
using System.Xml;
using System.Reflection;

namespace mfXmlSerializer {

  public class mfMapArrayElement : mfMapBaseElement {

    public mfMapArrayElement(mfMapBaseElement baseElement) : base( baseElement.Name, baseElement.SetMethod, baseElement.GetMethod, baseElement.ChildMap ) {
      
    }

    protected override void SerializeElement(XmlWriter xmlWriter, object source) {
      
      throw new NotImplementedException("array serialization");
    }

    protected override void DeserializeElement(XmlReader xmlReader, object target) {
      
      throw new NotImplementedException("array deserialization");
    }

  }
}
