/*
 * Reflection and stream helpers: type tests that steer how the map creator maps a property, a
 * constructor shortcut for creating missing objects while deserializing, and UTF-8 decoding of a
 * memory stream's whole buffer.
 */
using System;
using System.IO;
using System.Text;

namespace mfXmlSerializer {

  public static class mfCommonExtensions {

    public static void Check4ChildMap(this mfMapBaseElement element) {
      
      if ( !element.HasChildMap )
        throw new mfXmlException("no child map 4 element " + element + " available");
    }
    
    /// <summary>
    /// Matches ArrayList itself or a direct subclass only, since just one BaseType level is
    /// checked.
    /// </summary>
    public static bool IsArrayList(this Type type) {
      
      if (type.FullName.Equals( mfSerializationMapCreator.C_STR_ELEMENT_ARRAYLIST_SERIALIZATION ) || (type.BaseType != null && type.BaseType.FullName.Equals( mfSerializationMapCreator.C_STR_ELEMENT_ARRAYLIST_SERIALIZATION )) )
        return true;
        
      return false;        
    }
    
    /// <summary>
    /// Counts any class whose full name does not start with System., e.g. a type in the program's
    /// own namespace; structs, enums and interfaces never count because IsClass is false for them.
    /// </summary>
    public static bool IsCustomClass(this Type type) {
      
      if ( type.IsClass && type.FullName.IndexOf("System.") != 0 )
          return true;
        
      return false;
    }

    public static object CreateInstance(this Type type, Type[] ctorTypes, object[] paraValues) {
      
      return type.GetConstructor( ctorTypes ).Invoke( paraValues );
    }
    public static string ConvertMemoryStreamToString(this MemoryStream ms) {
      
      byte[] arrByteData = ms.ToArray();
      char[] arrCharData = System.Text.Encoding.UTF8.GetChars( arrByteData );
      
      return new string( arrCharData );
    }

    public static string ConvertToString(this MemoryStream ms) {
      
      byte[] arrByteData = ms.ToArray();
      char[] arrCharData = System.Text.Encoding.UTF8.GetChars( arrByteData );
      
      return new string( arrCharData );
    }
  }

}
