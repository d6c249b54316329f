namespace mfXmlSerializer
{
    using System;
    using System.Xml;
    using System.IO;

    public delegate void mfDelElementSerialized(System.Ext.Xml.XmlWriter xmlWriter, string elementName);

    /// <summary>
    /// Serializes one type; its map is built once in the constructor and reused for every call.
    /// </summary>
    public class mfXmlTypedSerializer
    {
        private
        const string C_STR_DEFAULT_XML_HEADER = "version=\"1.0\" encoding=\"utf-8\"";

        public
        string XmlHeader { get; set; }

        private
        Type TargetType { get; set; }

        /// <summary>
        /// Jump start on serialization & deserialization
        /// </summary>
        public
        mfSerializationMap SerializationMap { get; private set; }


        public mfXmlTypedSerializer(Type targetType)
        {
            // be sure the targetType can be serialized!
            TargetType = targetType;
            // Throws here already when the type cannot be mapped.
            SerializationMap = mfSerializationMapCreator.CreateMapForType(TargetType);
            XmlHeader = C_STR_DEFAULT_XML_HEADER;
        }

        /// <summary>
        /// If the target is instance of the same type that serializer
        /// .. to be continued..
        /// 
        /// With the SerializationMap class the unmanaged resources are gone.
        /// This means: Target instances are only possible to be serialized based
        /// on the type that the serializer is connected with.
        /// </summary>
        /// <param name="target"></param>
        /// <returns>A serialized XML string</returns>
        public string Serialize(object target, mfDelElementSerialized elementSerializedAction = null)
        {
            // Also rejects null, since IsInstanceOfType returns false for it.
            if (!TargetType.IsInstanceOfType(target))
                throw new mfXmlException("target is not from type: " + TargetType.Name);

            MemoryStream memoryStream = new MemoryStream();
            using (System.Ext.Xml.XmlWriter xmlWriter = System.Ext.Xml.XmlWriter.Create(memoryStream))
            {
                // Written as a processing instruction, so XmlHeader holds only its content, not
                // the "<?xml" delimiters.
                xmlWriter.WriteProcessingInstruction("xml", XmlHeader);
               
                SerializationMap.SerializeMap(xmlWriter, target, elementSerializedAction);
                
                // Flushed and closed before the stream is read, so all output is in the buffer.
                xmlWriter.Flush();
                xmlWriter.Close();
            }
            

            return memoryStream.ConvertToString();
        }

        /// <summary>
        /// Again, to .net mf developers: I hate it, but pls keep in mind  that
        /// you generic "invented" methods [e.g. xmlDoc.SelectSingleNode()]
        /// destroy exactly this solution w/o a signal 2 the [mf programmer].
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public object Deserialize(string source)
        {
            MemoryStream memoryStream = source.ConvertToMemoryStream();
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings
            {
                IgnoreComments = true,
                IgnoreWhitespace = true,
                CheckCharacters = false
            };

            // Expects the declaration first and the root element second. DeserializeMap then
            // throws unless the root name equals the map name.
            object target = null;
            using (XmlReader xmlReader = XmlReader.Create(memoryStream, xmlReaderSettings))
            {
                xmlReader.Read();  // read header
                xmlReader.Read();  // read type name

                // The target type needs a parameterless constructor.
                target = TargetType.CreateInstance(new Type[] {}, new Object[] {});
                SerializationMap.DeserializeMap(xmlReader, target);
            }

            return target;
        }

        public
        static void OnElementSerialzed(mfDelElementSerialized elementSerializedAction,
            System.Ext.Xml.XmlWriter xmlWriter, string elementName)
        {
            // A null callback is skipped.
            if (elementSerializedAction != null)
                elementSerializedAction(xmlWriter, elementName);
        }
    }
}
