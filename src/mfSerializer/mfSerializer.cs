/*
 * Reflection-based XML serializer. CreateMapForType scans a custom class's public get_/set_
 * methods into a tree of mfSerializationMap objects with one mfMapElement per property, then walks
 * the finished tree to pick each element's serialization type. SerializeMap writes a start element
 * named after the type and lets each element write its property in map order, recursing through
 * child maps for nested custom classes. DeserializeMap moves a forward-only XmlReader in the same
 * order. It consumes an XML element only when its name matches the current map element, and
 * otherwise offers the node to the next map element. Maps should come from CreateMapForType, since
 * SerializationType otherwise keeps its default.
 */
namespace mfXmlSerializer
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Reflection;
    using System.Reflection.Emit;

    using MSA = System.Reflection.MethodAttributes;
    using System.Xml;
    using System.IO;
    using System.Ext.Xml;

    /// <summary>
    /// It is passed unchanged by mfSerializationMapIterator to every delegate call, and
    /// CreateMapForType passes null.
    /// </summary>
    public class InspectParameter
    {
        public mfMapElement MapElement { get; set; }
        public Int32 Depth { get; set; }
    }
    
    public enum mfEnumSerializationType
    {
        /// <summary>
        /// Class is the first member and so has value 0. It is the SerializationType of any element
        /// that DetermineSerializationStrategy has not classified.
        /// </summary>
        Class,
        Element,    // "normal" element strings, convertible to a (value)type
        Array,
        DateTime,
        Enum,
        Boolean
    }

    public class mfMapElement
    {
        /// <summary>
        /// The month, day, year order must match the index order that ConvertToDateTime parses.
        /// </summary>
        private const
        string C_STR_DATETIMEFORMAT = "MM/dd/yyyy HH:mm:ss";

        public 
        mfMapElement(string name)
        {
            // Name is both the written element name and the name matched on reading, so null and
            // empty names are refused.
            if (name == null || (name != null && name == string.Empty))
                throw new mfXmlException(GetType() + " needs a valid name");

            Name = name;
        }

        public 
        string Name { get; set; }

        public 
        MethodInfo SetMethod { get; set; }


        public
        MethodInfo GetMethod { get; set; }


        /// <summary>
        /// DetermineSerializationStrategy reads this type's FullName, so an element can only be
        /// classified once it has a getter.
        /// </summary>
        public
        Type ElementType 
        { 
            get 
            {
                if (GetMethod == null)
                    return null;

                return GetMethod.ReturnType;
            } 
        }

        public
        mfSerializationMap ChildMap { get; set; }
        
        public
        bool HasChildMap
        {
            get
            {
                if (ChildMap == null) 
                    return false;
                
                return true;
            }
        }

        /// <summary>
        /// True once both accessors are attached. ExtractMapElements checks it to build a child map
        /// on the call that completes the pair.
        /// </summary>
        public
        bool IsComplete
        {
            get
            {
                if (SetMethod == null || 
                    GetMethod == null)
                    return false;

                return true;
            }
        }

        public
        mfEnumSerializationType SerializationType { get; set; }


        /// <summary>
        /// Handle serialization of the data
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter of the serialization process</param>
        /// <param name="target">Instance that holds the property of this element</param>
        public
        void Serialize(System.Ext.Xml.XmlWriter xmlWriter, object target)
        {
            // Important order in "struct"!
            // Important appearance of "bool" in enum!
            switch (SerializationType)
            {
                case mfEnumSerializationType.Class:
                    Check4ChildMap();

                    // the serialization process continues with the 
                    //  sub-object "childMap" (and the target instance that the method will
                    //  invoked 4 this. This ensure the leaving of the
                    //  hierarchie in the order 2 call this method
                    Object elementInstance = GetMethod.Invoke(target, null);
                    // A null child object writes no element, so on reading the next property's
                    // element comes up instead.
                    if (elementInstance == null)
                        return;

                    // The child element is named after the child's type, because SerializeMap
                    // writes TargetType.Name, not after this property.
                    ChildMap.SerializeMap(xmlWriter, elementInstance);

                    // Now everything is complete -> RECURSION
                    break;

                case mfEnumSerializationType.DateTime:
                    // ToString(string) is looked up by reflection on the property's type.
                    MethodInfo toStringMethodInfo = ElementType
                        .GetMethod("ToString", new Type[] { typeof(string) });
                    
                    // 1. GetMethod => return property value
                    // 2. toString => invoke "ToString(string format)" on InvokationInstance from 1.
                    Object InvokationInstance = GetMethod.Invoke(target, null);
                    // This yields text shaped "MM/dd/yyyy HH:mm:ss", which ConvertToDateTime
                    // splits back into month, day, year, hour, minute and second.
                    Object MethodInvokationResult = toStringMethodInfo
                        .Invoke(InvokationInstance, new Object[] { C_STR_DATETIMEFORMAT });
                    
                    // normal property, convertible 2 string
                    xmlWriter.WriteElementStringIfNotNull(Name, 
                        MethodInvokationResult.ToString());
                    break;

                case mfEnumSerializationType.Element:
                    // Plain values use their own ToString, and a null property writes no element.
                    Object propertyValue = GetMethod.Invoke(target, null);
                    xmlWriter.WriteElementStringIfNotNull(Name,
                        (propertyValue != null) ? propertyValue.ToString() : null);
                    break;


                case mfEnumSerializationType.Enum:
                    Object value = GetMethod.Invoke(target, null);
                    string contentOfValueAsString = value.ToString();
                    
                    // examine of the enum definition is "inline" or "bounded"
                    // depends on the limitations of XmlDocumentSerialization::ReadEnum
                    if (!contentOfValueAsString.IsNumber())
                    {
                        // get enum from object value
                        contentOfValueAsString = ElementType.GetFields()[0].GetValue(value).ToString();
                    }

                    // Whatever text is written here is read back by Deserialize with
                    // Convert.ToInt32.
                    xmlWriter.WriteElementStringIfNotNull(Name, contentOfValueAsString);
                    break;


                case mfEnumSerializationType.Boolean:
                    bool b = (bool)GetMethod.Invoke(target, null);
                    // The element text is exactly "True" or "False", which DeserializeBool reads
                    // back.
                    xmlWriter.WriteElementStringIfNotNull(Name, b.SerializeAsString());
                    break;


                case mfEnumSerializationType.Array:
                    throw new NotImplementedException("array serialization");


                default:
                    throw new mfXmlException("no serialization implementation 4 type : " +
                        SerializationType + " found");
            }
        }


        /// <summary>
        /// throw new exception if no childMap is aviable
        /// </summary>
        private
        void Check4ChildMap()
        {
            // ExtractMapElements builds a child map only for a custom-class property that has both
            // accessors, so Class elements without one fail here.
            if (!HasChildMap)
                throw new mfXmlException("no child map 4 element " +
                    ToString() + " available");

            return;
        }


        public
        void Deserialize(XmlReader xmlReader, Object target)
        {
            // 2 "protect" the stream, if element doesn't match..
            if (xmlReader.IsElementInvalid(this))
                return;
            
            // On a match the reader is on this element's start tag. Each case below is meant to
            // step through its end tag and leave the reader on the next sibling.
            switch(SerializationType)
            {
                case mfEnumSerializationType.Class:
                    xmlReader.IsElementInvalid(this);
                    Check4ChildMap();
                    
                    Object parent = target;
                    // An existing child object is filled in place. Only a null one is replaced by
                    // a new instance from the parameterless constructor, and that instance is
                    // assigned through the setter before its contents are read.
                    target = GetMethod.Invoke(target, null);
                    if (target == null)
                    {
                        target = ElementType.CreateInstance(new Type[] { }, new object[] { });
                        SetMethod.Invoke(parent, new object[] { target });
                    }

                    // DeserializeMap also requires the element name to equal the child type's
                    // Name. So this case needs the property name and the type name to be the same.
                    ChildMap.DeserializeMap(xmlReader, target);
                    // When every child element was consumed, DeserializeMap leaves the reader on
                    // the child's end tag, or on the empty start tag. This Read moves past it.
                    xmlReader.Read();
                    break;

                case mfEnumSerializationType.Element:
                    // Steps from the start tag to its content. For an element with no text the
                    // node is not Text, so the case ends and leaves the reader on that node.
                    xmlReader.Read();
                    if (xmlReader.IsNotNodeTextType(this))
                        break;
                    
                    // ConvertToElementType picks the conversion from the getter's return type.
                    Object elementTypeValue = xmlReader.Value.ConvertToElementType(this);
                    SetElement(xmlReader, target, elementTypeValue);
                    break;
                    
                case mfEnumSerializationType.DateTime:
                    xmlReader.Read();
                    if (xmlReader.IsNotNodeTextType(this))
                        break;

                    DateTime dateTime = xmlReader.Value.ConvertToDateTime();
                    SetElement(xmlReader, target, dateTime);
                    break;
                    
                case mfEnumSerializationType.Enum:
                    xmlReader.Read();
                    if (xmlReader.IsNotNodeTextType(this))
                        break;
                    
                    // The int is assigned through the setter, which reflection passes to the
                    // enum-typed property.
                    int intValue = xmlReader.Value.DeserializeEnumAsStringNumber();
                    SetElement(xmlReader, target, intValue);
                    break;

                case mfEnumSerializationType.Boolean:
                    xmlReader.Read();
                    if (xmlReader.IsNotNodeTextType(this))
                        break;

                    bool value = xmlReader.Value.DeserializeBool();
                    SetElement(xmlReader, target, value);
                    break;

                case mfEnumSerializationType.Array:
                    throw new NotImplementedException("array deserialization");

                default:
                    throw new NotImplementedException("SerializationType: " + SerializationType);
            }
        }

        private
        void SetElement(XmlReader xmlReader, object targetOfInvoke, object targetValue)
        {
            // If the text is empty, the reader stays on the text node without consuming the end
            // tag.
            if (xmlReader.Value.IsNullOrEmpty())
                return;
            
            // A getter-only property is still read, but its value is discarded.
            if (SetMethod != null)
                SetMethod.Invoke(targetOfInvoke, new object[] { targetValue });
            // Moves to the end tag, checks that it belongs to this element, and steps past it.
            // This leaves the reader on the next sibling for the following map element.
            xmlReader.Read();
            xmlReader.AssertIfEndElementIsInvalid(this);
            xmlReader.Read();
        }


        public override string ToString()
        {
            // The name is what appears in error messages such as Check4ChildMap's.
            return Name;
        }

    }

    /// <summary>
    /// An ArrayList that accepts only non-null mfMapElement values through its typed members. The
    /// inherited object-typed members are still reachable and do no check.
    /// </summary>
    public class mfMapElementCollection : ArrayList
    {
        public mfMapElementCollection()
        {
        }


        private 
        mfMapElement AssertIfTypeIsInvalid(mfMapElement value)
        {
            // Only null is rejected, since the parameter type already limits values to
            // mfMapElement.
            if (value == null)
                throw new Exception(this.GetType() + 
                    ": value '" + value +
                    "' is no valid object from type '" + this.GetType() +
                    "'");

            return value;
        }

        /// <summary>
        /// Strongly typed indexer
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>

        public mfMapElement this[int index]
        {
            get 
            {
                // The as cast yields null for any item of another type added through the inherited
                // members.
                return base[index] as mfMapElement; 
            }

            set 
            {
                base[index] = AssertIfTypeIsInvalid(value);
            }
        }


        public int Add(mfMapElement value)
        {
            return base.Add(AssertIfTypeIsInvalid(value));
        }


        ///
        /// Wrapping all remaining methods, if necessary.
        /// 
        public int BinarySearch(mfMapElement value, IComparer comparer)
        {
            return base.BinarySearch(AssertIfTypeIsInvalid(value), comparer);
        }

        public bool Contains(mfMapElement value)
        {
            return base.Contains(AssertIfTypeIsInvalid(value));
        }

        public int IndexOf(mfMapElement value)
        {
            return base.IndexOf(AssertIfTypeIsInvalid(value));
        }

        public int IndexOf(mfMapElement value, int startIndex)
        {
            return base.IndexOf(AssertIfTypeIsInvalid(value), startIndex);
        }

        public int IndexOf(mfMapElement value, int startIndex, int count)
        {
            return base.IndexOf(AssertIfTypeIsInvalid(value), startIndex, count);
        }

        public void Insert(int index, mfMapElement value)
        {
            base.Insert(index, AssertIfTypeIsInvalid(value));
        }

        public new void Remove(mfMapElement obj)
        {
            base.Remove(AssertIfTypeIsInvalid(obj));
        }
    }

    /// <summary>
    /// One map exists per custom class in the tree, and its elements are serialized in the order
    /// they were added.
    /// </summary>
    public class mfSerializationMap
    {
        public mfSerializationMap(Type targetType)
        {
            SerializationElements = new mfMapElementCollection();
            TargetType = targetType;
        }


        public mfMapElementCollection SerializationElements { get; private set; }


        public Type TargetType { get; set; }



        public void SerializeMap(System.Ext.Xml.XmlWriter xmlWriter, Object target)
        {
            // The element name is the type's simple Name, without its namespace.
            xmlWriter.WriteStartElement(TargetType.Name);

            foreach (mfMapElement mapElement in SerializationElements)
            {
                mapElement.Serialize(xmlWriter, target);
            }

            xmlWriter.WriteEndElement();
        }



        /// <summary>
        /// Operates 2 sync with the serialization process, of course.
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="target"></param>
        public void DeserializeMap(XmlReader xmlReader, Object target)
        {
            // Requires the reader to be on a start element named after the type.
            xmlReader.AssertIfMapIsInvalid(this);
            // An empty element leaves every property as it was. The reader stays on that element
            // for the caller to move past.
            if (xmlReader.IsEmptyElement)
                return;

            // Steps onto the first child node.
            xmlReader.Read();

            // Each map element either consumes its own XML element or returns without moving, so
            // the XML elements must appear in map order.
            foreach (mfMapElement mapElement in SerializationElements)
            {
                mapElement.Deserialize(xmlReader, target);
            }
        }
    }


    public static class mfSerializationMapCreator
    {
        private
        const string C_STR_SET_PREFIX = "set_";

        private
        const string C_STR_GET_PREFIX = "get_";

        /// <summary>
        /// This is the length of "get_" and "set_", so Substring(4) turns "get_Name" into "Name".
        /// </summary>
        private
        const int    C_STR_PROPERTY_EXTRACT_STARTINDEX = 4;


        //
        // override of DateTime.ToString() uses preferred string format
        //

        private
        const string C_STR_ELEMENT_SERIALIZATION_NAMESPACE = "System.";

        private
        const string C_STR_ELEMENT_DATETIME_SERIALIZATION = "System.DateTime";

        private
        const string C_STR_ELEMENT_BOOLEAN_SERIALIZATION = "System.Boolean";

        public 
        static mfSerializationMap CreateMapForType(Type targetType)
        {
            // Value types and System classes such as String are refused as the root type.
            if (!targetType.IsCustomClass())
                throw new mfXmlException(targetType + " have to be a custom class");
            
            // The whole tree, child maps included, is built before any element is classified.
            mfSerializationMap serializationMap = ExtractMapElements(targetType, new ArrayList());
            mfSerializationMapIterator.delInspectElement inspectElementAction =
                new mfSerializationMapIterator.delInspectElement(DetermineSerializationStrategy);

            // Classification runs over every element at every depth.
            mfSerializationMapIterator.IterateThroughMap(serializationMap,
                inspectElementAction, null);
            
            return serializationMap;
        }

        private 
        static void DetermineSerializationStrategy(mfMapElement mapElement, 
            Int32 depth, InspectParameter para)
        {
            // These are prefix tests on the full name. Boolean and DateTime are tested before the
            // general "System." case because their names begin with it too.
            bool elementNamespace  = mapElement.ElementType.FullName.IndexOf(C_STR_ELEMENT_SERIALIZATION_NAMESPACE) == 0;
            bool dateTimeNamespace = mapElement.ElementType.FullName.IndexOf(C_STR_ELEMENT_DATETIME_SERIALIZATION) == 0;
            bool booleanNamespace  = mapElement.ElementType.FullName.IndexOf(C_STR_ELEMENT_BOOLEAN_SERIALIZATION) == 0;

            // Arrays are tested first, so "System.String[]" becomes Array rather than Element, and
            // serializing it throws NotImplementedException.
            if (mapElement.ElementType.IsArray)
            {
                mapElement.SerializationType = mfEnumSerializationType.Array;
                return;
            }

            if (mapElement.ElementType.IsCustomClass())
            {
                mapElement.SerializationType = mfEnumSerializationType.Class;
                return;
            }

            if (booleanNamespace)
            {
                mapElement.SerializationType = mfEnumSerializationType.Boolean;
                return;
            }
            
            if (dateTimeNamespace)
            {
                mapElement.SerializationType = mfEnumSerializationType.DateTime;
                return;
            }

            // Any other System type, whether a value type or a class such as String, Int32 or
            // Double, is written with ToString and read through ConvertToElementType.
            if (elementNamespace)
            {
                mapElement.SerializationType = mfEnumSerializationType.Element;
                return;
            }

            // Only enums outside a "System." namespace reach this point; enums inside one were
            // classified as Element above.
            if (mapElement.ElementType.IsEnum)
            {
                mapElement.SerializationType = mfEnumSerializationType.Enum;
                return;
            }

            // A struct outside System, or any other type that is neither a class nor an enum, has
            // no strategy.
            throw new mfXmlException("no check for type: " + mapElement.ElementType + " worked");
        }

        private
        static mfSerializationMap ExtractMapElements(Type targetType, ArrayList parentTypes)
        {
            // a type within itself would be mapped without end
            if (parentTypes.Contains(targetType))
                throw new mfXmlException(targetType + " contains itself");

            // parentTypes holds only the current chain of types. The Remove at the end lets one
            // type appear in sibling branches, such as two properties of the same custom type,
            // while A containing B containing A still throws.
            parentTypes.Add(targetType);
            mfSerializationMap serializationMap = new mfSerializationMap(targetType);

            // All public methods, inherited ones included, are scanned, and any whose name starts
            // with "get_" or "set_" is treated as an accessor.
            MethodInfo[] methodInfos = targetType.GetMethods();
            
            // Keyed by property name, so the getter and setter of one property land on the same
            // mfMapElement.
            Hashtable targetTypeProperties = new Hashtable();
            foreach (MethodInfo methodInfo in methodInfos)
            {
                bool setter = CheckOnSetter(methodInfo);
                bool getter = CheckOnGetter(methodInfo);

                if (setter || getter)
                {
                    String propertyName = methodInfo.Name.Substring(
                        C_STR_PROPERTY_EXTRACT_STARTINDEX);

                    // a property w/o get-method can't be serialized
                    if (setter && targetType.GetMethod(C_STR_GET_PREFIX + propertyName) == null)
                        continue;

                    // import 1 the mapElement -> maybe we need additional information
                    // in the HandleElement method call, so here is no iteration possible
                    mfMapElement me = HandleElement(serializationMap, targetTypeProperties,
                        propertyName);

                    // A getter-only property still becomes an element, with no SetMethod.
                    if (setter)
                        me.SetMethod = methodInfo;
                    else if (getter)
                        me.GetMethod = methodInfo;

                    // automatic recursion is enabled by the "?if?" --check:
                    //  ("first go through all leaf nodes")
                    if (me.IsComplete && me.ElementType.IsCustomClass())
                        me.ChildMap = ExtractMapElements(me.ElementType, parentTypes);   // assignment prohibited if no recursion
                }
            }

            // Removing the type ends it on the chain once its subtree is done.
            parentTypes.Remove(targetType);
            return serializationMap;
        }

        private
        static mfMapElement HandleElement(mfSerializationMap map, 
            Hashtable properties, String propName)
        {
            mfMapElement mapElement = null;

            // The first accessor seen creates the element and appends it, so map order follows the
            // order in which GetMethods returns accessors.
            if (!properties.Contains(propName))
            {
                mapElement = new mfMapElement(propName);
                properties.Add(propName, mapElement);
                map.SerializationElements.Add(mapElement);
            }

            else
            {
                mapElement = (properties[propName] as mfMapElement);
            }

            return mapElement;
        }

        private 
        static bool CheckOnSetter(MethodInfo method)
        {
            if (method.Name.IndexOf(C_STR_SET_PREFIX) == 0)
                return true;

            return false;
        }

        private 
        static bool CheckOnGetter(MethodInfo method)
        {
            if (method.Name.IndexOf(C_STR_GET_PREFIX) == 0)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Visits every element of a map tree depth-first, each parent before its children.
    /// </summary>
    class mfSerializationMapIterator
    {
        public delegate void delInspectElement(mfMapElement mapElement,
            Int32 depth, InspectParameter para);

        
        /// <summary>
        /// Does iteration work 4 CreateMapForType
        /// </summary>
        public 
        static void IterateThroughMap(mfSerializationMap map,
            delInspectElement inspectElementAction, InspectParameter para)
        {
            // The root map's properties are visited at depth 0.
            IterateThroughMapInternal(map, inspectElementAction, 0, para);
        }


        private
        static void IterateThroughMapInternal(mfSerializationMap map,
            delInspectElement inspectElementAction, Int32 depth, InspectParameter para)
        {
            // no action: Simple enumeration of properties 
            foreach (mfMapElement element in map.SerializationElements)
            {    
                InspectElement(inspectElementAction, element, depth, para);
            }
        }


        private
        static void InspectElement(delInspectElement inspectElementAction, 
            mfMapElement element, Int32 depth, InspectParameter para)
        {
            // inspect / execute action
            inspectElementAction(element, depth, para);
            
            // Children are visited right after their parent, one level deeper. A property of a
            // property of the root is therefore visited at depth 2.
            if (element.HasChildMap)
            {
                ++depth;
                IterateThroughMapInternal(element.ChildMap, inspectElementAction, depth, para);
            }
        }
    }
}
