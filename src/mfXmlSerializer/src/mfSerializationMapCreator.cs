/*
 * Builds a serialization map for a custom class in two passes. ExtractMapElements turns public
 * get_ and set_ methods into one element per property name, recursing into custom class and
 * ArrayList properties for child maps and rejecting a type that contains itself; CreateMapForType
 * then walks the tree, and DetermineSerializationStrategy swaps each placeholder for the element
 * class matching the property type. Properties without a getter are not mapped.
 */
using System;
using System.Ext.Xml;
using System.Collections;
using System.Reflection;

namespace mfXmlSerializer {
  public static class mfSerializationMapCreator {

    private const string C_STR_SET_PREFIX = "set_";
    private const string C_STR_GET_PREFIX = "get_";
    /// <summary>
    /// Length of the get_ and set_ prefixes; Substring(4) turns get_Name into Name.
    /// </summary>
    private const int C_STR_PROPERTY_EXTRACT_STARTINDEX = 4;
    public const string C_STR_ELEMENT_SERIALIZATION_NAMESPACE = "System.";
    private const string C_STR_ELEMENT_DATETIME_SERIALIZATION = "System.DateTime";
    private const string C_STR_ELEMENT_BOOLEAN_SERIALIZATION = "System.Boolean";
    public const string C_STR_ELEMENT_ARRAYLIST_SERIALIZATION = "System.Collections.ArrayList";
    
    public static mfSerializationMap CreateMapForType(Type targetType) {
      
      if ( !targetType.IsCustomClass() )
        throw new mfXmlException(targetType + " have to be a custom class");
      
      mfSerializationMap map = ExtractMapElements( targetType.Name, targetType, new ArrayList() );
      
      mfSerializationMapCreationIterator.delCreateSpecificElement action = new mfSerializationMapCreationIterator.delCreateSpecificElement(DetermineSerializationStrategy);
      
      mfSerializationMapCreationIterator.IterateThroughMap( map, action, null);
      
      return map;
    }

    /// <summary>
    /// parentTypes lists the types being expanded above this one: class A with a property of type A
    /// throws on the nested call, while two sibling properties of type B pass because B leaves the
    /// list after each expansion.
    /// </summary>
    private static mfSerializationMap ExtractMapElements( string mapName, Type targetType, ArrayList parentTypes) {
      
      //a type within itself would be mapped without end
      if ( parentTypes.Contains( targetType ) )
        throw new mfXmlException(targetType + " contains itself");
      
      mfSerializationMap map = new mfSerializationMap( mapName, targetType );

      MethodInfo[] methods = targetType.GetMethods();
      Hashtable properties = new Hashtable();
      
      // Getters run first because they create the elements that the setter pass finds by property
      // name.
      GatherGetterMethods( map, methods, properties );

      parentTypes.Add( targetType );
      GatherSetterMethods( methods, properties, parentTypes );
      parentTypes.Remove( targetType );
      
      return map;
    }

    private static void GatherSetterMethods(MethodInfo[] methods, Hashtable properties, ArrayList parentTypes) {
      
      foreach ( MethodInfo method in methods ) {
        
        if ( CheckOnSetter( method ) ) {
          
          string propName = method.Name.Substring( C_STR_PROPERTY_EXTRACT_STARTINDEX );
          
          mfMapBaseElement mapElement = properties[ propName ] as mfMapBaseElement;
          
          //no get-method: nothing to serialize
          if ( mapElement == null )
            continue;
          
          mapElement.SetMethod = method;

          // Child maps are built only for custom classes and ArrayLists that have both accessors;
          // an ArrayList's map describes the item type its indexer returns. Every child map is
          // named after the property.
          if ( mapElement.ElementType.IsCustomClass() || mapElement.ElementType.IsArrayList() ) {
            
            if ( mapElement.IsComplete ) {
              
              if ( mapElement is mfMapArrayListElement ) {
                
                mfMapArrayListElement alElement = mapElement as mfMapArrayListElement;
                mapElement.ChildMap = ExtractMapElements( propName, alElement.ItemType, parentTypes );
              }
              else
                mapElement.ChildMap = ExtractMapElements( propName, mapElement.ElementType, parentTypes );
            }
          }
        }                  
      }
    }

    private static void GatherGetterMethods(mfSerializationMap map, MethodInfo[] methods, Hashtable properties) {
      
      foreach ( MethodInfo method in methods ) {
        
        if ( CheckOnGetter( method ) ) {

          string propName = method.Name.Substring( C_STR_PROPERTY_EXTRACT_STARTINDEX );
          
          mfMapBaseElement mapElement = HandleElement( method.ReturnType, map, properties, propName );
          
          mapElement.GetMethod = method;

        }
      }
      
      
    }

    /// <summary>
    /// The first getter for a name creates the element and appends it to the map's ordered list; a
    /// later one with the same name reuses it.
    /// </summary>
    private static mfMapBaseElement HandleElement(Type targetType, mfSerializationMap map, Hashtable properties, string propName) {
      
      mfMapBaseElement mapElement = null;
      
      if ( !properties.Contains( propName ) ) {
        
        mapElement = InstantiateElement( targetType, propName );
        
        properties.Add( propName, mapElement );
        map.SerializationElements.Add( mapElement );
      }
      else {
        
        mapElement = (mfMapBaseElement)properties[ propName ];
      }
      
      return mapElement;
    }

    /// <summary>
    /// ArrayList properties get their final element at once, with Add(object), Count and the
    /// indexer looked up on the property type; every other property gets a placeholder.
    /// </summary>
    private static mfMapBaseElement InstantiateElement( Type targetType, string propName ) {
      
      if ( targetType.IsArrayList() ) {
        
        MethodInfo addMethod = targetType.GetMethod("Add", new Type[]{ typeof(object) } );
        
        MethodInfo countMethod = targetType.GetMethod("get_Count");
        
        MethodInfo getItemMethod = targetType.GetMethod("get_Item");

        mfMapArrayListElement element = new mfMapArrayListElement(
                                            propName,
                                            addMethod,
                                            countMethod,
                                            getItemMethod );
                                            
        //only custom ArrayList types are serialized
        if ( !targetType.IsCustomClass() )
          throw new mfXmlException(element.ItemType + " is no custom type 4 itemtype in arraylist");

        return element;
      }
            
      return new mfMapCreationElement(propName);
    }
    
    
    private static bool CheckOnSetter( MethodInfo method ) {
      
      if ( method.Name.IndexOf(C_STR_SET_PREFIX) == 0 )
        return true;
        
      return false;
    }

    private static bool CheckOnGetter( MethodInfo method ) {
      
      if ( method.Name.IndexOf(C_STR_GET_PREFIX) == 0 )
        return true;
        
      return false;
    }

    //delegate created with this method
    private static mfMapBaseElement DetermineSerializationStrategy( mfMapBaseElement mapElement, int depth, InspectParameter para ) {
      
      // Each test compares a prefix of the full type name, so System.Boolean also counts as a
      // standard type; the bool and DateTime branches must therefore come before the standard one.
      bool isStdType = mapElement.ElementType.FullName.IndexOf( C_STR_ELEMENT_SERIALIZATION_NAMESPACE ) == 0;
      bool isDateTime = mapElement.ElementType.FullName.IndexOf( C_STR_ELEMENT_DATETIME_SERIALIZATION ) == 0;
      bool isBoolean = mapElement.ElementType.FullName.IndexOf( C_STR_ELEMENT_BOOLEAN_SERIALIZATION ) == 0;
      
      // Must precede the custom-class test, since a derived list is also a custom class; the
      // element built by InstantiateElement is kept as it is.
      if ( mapElement.ElementType.IsArrayList() )
        return mapElement;
        
      // Arrays of custom types are classes outside System, so this test also precedes the
      // custom-class test.
      if ( mapElement.ElementType.IsArray )
        return new mfMapArrayElement( mapElement );
        
      if ( mapElement.ElementType.IsCustomClass() )
        return new mfMapClassElement( mapElement );

      if ( isBoolean )
        return new mfMapBooleanElement( mapElement );
        
      if ( isDateTime )
        return new mfMapDateTimeElement( mapElement );
        
      // Enums declared under System also match here and become simple elements.
      if ( isStdType )
        return new mfMapSimpleElement( mapElement );
        
      //order is important: after isStdType
      if ( mapElement.ElementType.IsEnum )
        return new mfMapEnumElement( mapElement );

      // Reached by types that no branch accepts, e.g. a struct or interface outside System.
      throw new mfXmlException( "no check for type: " + mapElement.ElementType + " worked" );
    }


  }
}
