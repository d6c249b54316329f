using System;
using System.Reflection;
using System.Xml;
using System.Ext.Xml;


namespace mfXmlSerializer
{
    /// <summary>
    /// Enumeration of XmlSerialization Types the MapElement can handle
    /// </summary>
    public enum mfEnumSerializationType
    {
        /// <summary>
        /// Array has no implementation in either direction: Serialize and Deserialize both throw
        /// NotImplementedException for it.
        /// </summary>
        Class, Element, Array, DateTime, Enum, Boolean
    }

    /// <summary>
    /// MapElement of a serializable element in an custom serialzer
    /// </summary>
    public class mfMapElement
    {
        /// <summary>
        /// Used only when writing. The pattern is month first with a 24-hour clock and no
        /// fractional seconds, so sub-second parts are not written.
        /// </summary>
        const string C_STR_DATETIMEFORMAT = "MM/dd/yyyy HH:mm:ss";

        private string m_name;
        private MethodInfo m_setMethod;
        private MethodInfo m_getMethod;
        private mfSerializationMap m_childMap;
        private mfEnumSerializationType m_serializationType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">name of the element in the map</param>
        public mfMapElement(string name)
        {
            // The name becomes the XML element name and the key that IsElementInvalid matches
            // against, so it must be non-null and non-empty.
            if (name == null ||
                (name != null && name == string.Empty))
            {
                throw new mfXmlException(this.GetType() + " needs a valid name");
            }

            Name = name;
        }
        #region properties
        /// <summary>
        /// Name of the element in the map
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// method to set this element
        /// </summary>
        public MethodInfo SetMethod
        {
            get { return m_setMethod; }
            set { m_setMethod = value; }
        }
        /// <summary>
        /// method to get this element
        /// </summary>
        public MethodInfo GetMethod
        {
            get { return m_getMethod; }
            set { m_getMethod = value; }
        }
        /// <summary>
        /// the type of this element
        /// </summary>
        public Type ElementType
        {
            get
            {
                // The type comes from the getter's return type, so it is null until GetMethod is
                // assigned. Every branch below that uses ElementType therefore needs a getter.
                if (GetMethod == null)
                    return null;

                return GetMethod.ReturnType;
            }
        }
        /// <summary>
        /// map of the child class described by this MapElement
        /// </summary>
        public mfSerializationMap ChildMap
        {
            get { return m_childMap; }
            set { m_childMap = value; }
        }
        /// <summary>
        /// if this element has an defined child map
        /// </summary>
        public bool HasChildMap
        {
            get
            {
                if (ChildMap == null)
                    return false;

                return true;
            }
        }
        /// <summary>
        /// if this element description is complete
        /// </summary>
        public bool IsComplete
        {
            get
            {
                // Both accessors are required. A getter alone is enough to write a value, but
                // reading a value back needs the setter.
                if (SetMethod == null ||
                    GetMethod == null)
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// the serialization type
        /// </summary>
        public mfEnumSerializationType SerializationType
        {
            get { return m_serializationType; }
            set { m_serializationType = value; }
        }
        #endregion

        /// <summary>
        /// serailizes the mapElement for a given target with the given xmlWriter to
        /// an xml string
        /// </summary>
        /// <param name="xmlWriter">xmlWriter to append the xml string</param>
        /// <param name="target">target class to read data from</param>
        public void Serialize(XmlWriter xmlWriter, object target)
        {
            switch (SerializationType)
            {
                case mfEnumSerializationType.Class:
                    Check4ChildMap();
                    // A null child object writes nothing, not even an empty element. On reading,
                    // the missing element leaves the property as it is.
                    object targetValue = GetMethod.Invoke(target, null);

                    if (targetValue == null)
                        return;
                    
                    //write map into xmlstring
                    ChildMap.SerializeMap(xmlWriter, targetValue);
                    break;


                case mfEnumSerializationType.DateTime:
                    // ToString(string) is looked up by reflection on the element type and invoked
                    // on the boxed value with the fixed format.
                    MethodInfo convertMethod = ElementType.GetMethod("ToString", new Type[] { typeof(string) });

                    object dateInvokeResult = GetMethod.Invoke(target, null);

                    object dateString = convertMethod.Invoke(dateInvokeResult,
                        new string[]{C_STR_DATETIMEFORMAT});

                    xmlWriter.WriteElementStringIfNotNull(Name, dateString.ToString());
                    break;

                case mfEnumSerializationType.Element:
                   
                    object invokeResult = GetMethod.Invoke(target, null);
                    // A null value writes no element at all, because WriteElementStringIfNotNull
                    // drops it.
                    xmlWriter.WriteElementStringIfNotNull(Name, invokeResult == null ? null : invokeResult.ToString());
                    break;


                case mfEnumSerializationType.Enum:
                    object enumInvokeResult = GetMethod.Invoke(target, null);

                    string enumString = enumInvokeResult.ToString();

                    // Deserialization reads enums only as numbers. When ToString yields a name
                    // instead of digits, the value is read through the first field the type
                    // reports.
                    if (!enumString.IsNumber())
                    {
                        enumString = (ElementType.GetFields())[0].GetValue(enumInvokeResult).ToString();
                    }

                    xmlWriter.WriteElementStringIfNotNull(Name, enumString);
                    break;


                case mfEnumSerializationType.Boolean:
                    // The cast unboxes the getter result and depends on the Boolean strategy,
                    // which is chosen only for System.Boolean properties.
                    bool targetToWrite = (bool)GetMethod.Invoke(target, null);

                    xmlWriter.WriteElementStringIfNotNull(Name,targetToWrite.SerializeAsString());
                    break;


                case mfEnumSerializationType.Array:
                    throw new NotImplementedException("array serialization");

                default:
                    throw new mfXmlException("no serialization implementation 4 type : "
                        + SerializationType + " found");
            }
        }
        /// <summary>
        /// procedure, checks for an initialized ChildMap. If ChildMap is not initialized, exception thrown
        /// </summary>
        void Check4ChildMap()
        {
            if (!HasChildMap)
            {
                throw new mfXmlException("no child map 4 element " + ToString() + " available");
            }
        }
       
        /// <summary>
        /// deserializes the mapElement for a given target with the given xmlReader to
        /// an xml string
        /// </summary>
        /// <param name="xmlReader">xmlReader to read the xml string from</param>
        /// <param name="target">target class to write data to</param>
        public void Deserialize(XmlReader xmlReader, object target)
        {
            // If the reader is not on a start element named Name, this returns without reading.
            // The property keeps its value, and the next map element sees the same node, so map
            // order must match document order.
            if (xmlReader.IsElementInvalid(this))
                return;

            switch (SerializationType)
            {
                case mfEnumSerializationType.Class:
                    //since deserialization of an non existant map is valid, we return when
                    //the element does not exist. there is even no exception thrown, if
                    //the element is not in the map
                    xmlReader.IsElementInvalid(this);

                    // The Class strategy needs a child map; Check4ChildMap throws otherwise.
                    Check4ChildMap();

                    //target must be initialized, otherwise, how could we deserialize the map
                    //into the target: if the parent left it null, it is created here
                    object parent = target;
                    // An existing child instance is filled in place. Only a null child is created,
                    // through its parameterless constructor, and assigned back through the setter.
                    target = GetMethod.Invoke(target, null);

                    if (target == null)
                    {
                        target = ElementType.CreateInstance(new Type[] { }, new object[] { });
                        SetMethod.Invoke(parent, new object[] { target });
                    }

                    //start deserialization with the child map, then step past its end tag
                    ChildMap.DeserializeMap(xmlReader, target);
                    // DeserializeMap leaves the reader on the child's end tag, or on the start tag
                    // of an empty child element. This Read steps past either.
                    xmlReader.Read();
                    break;


                case mfEnumSerializationType.Element:
                    // Moves from the start tag to its content. If no text node follows, nothing is
                    // set and the reader stays on that node.
                    xmlReader.Read();

                    if (xmlReader.IsNotNodeTextType(this))
                        return;


                    object targetValue = xmlReader.Value.ConvertToElementType(this);
                    SetElement(xmlReader, target, targetValue);
                    break;


                case mfEnumSerializationType.DateTime:
                    xmlReader.Read();

                    if (xmlReader.IsNotNodeTextType(this))
                        return;

                    DateTime targetDateTime = xmlReader.Value.ConvertToDateTime();
                    SetElement(xmlReader, target, targetDateTime);
                    break;

                case mfEnumSerializationType.Enum:
                    xmlReader.Read();

                    if (xmlReader.IsNotNodeTextType(this))
                        return;

                    int current = xmlReader.Value.DeserializeEnumAsStringNumber();
                    SetElement(xmlReader, target, current);

                    break;


                case mfEnumSerializationType.Boolean:
                    xmlReader.Read();

                    if (xmlReader.IsNotNodeTextType(this))
                        return;

                    bool result = xmlReader.Value.DeserializeBool();
                    SetElement(xmlReader, target, result);
                    break;


                case mfEnumSerializationType.Array:
                    throw new NotImplementedException("array deserialization");
                default:
                    throw new NotImplementedException("SerializationType: " + SerializationType);
            }

            return;
        }

        /// <summary>
        /// Empty text returns without setting anything and without consuming the end tag. Otherwise
        /// the value is set, the matching end tag is asserted, and the reader is left on the node
        /// after it. Without a setter the value is still read and the stream still advances.
        /// </summary>
        private void SetElement(XmlReader xmlReader, object targetOfInvoke,
            object targetValue)
        {
            if (xmlReader.Value.IsNullOrEmpty())
                return;

            if (SetMethod != null)
                SetMethod.Invoke(targetOfInvoke, new object[] { targetValue });
            xmlReader.Read();
            xmlReader.AssertIfEndElementIsInvalid(this);
            xmlReader.Read();
        }


        public override string ToString()
        {
            // Error messages such as the one from Check4ChildMap print the element through this.
            return Name;
        }
    }
}
