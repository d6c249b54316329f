/*
 * Text conversions used when XML text is written or read: bool to and from the exact words True
 * and False, date-time parsing, number checks and conversion of element text to a property's
 * simple type. Failures surface as mfXmlException for bools and dates, and as the framework's
 * conversion exceptions elsewhere.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace mfXmlSerializer {
  public static class mfStringExtensions {

    private static char[] C_STR_DATETIME_DATEANDTIMESPLITTER = new char[]{'T'};
    private static char[] C_STR_DATETIME_DATESPLITTER = new char[]{'-'};
    private static char[] C_STR_DATETIME_TIMESPLITTER = new char[]{':'};
    /// <summary>
    /// Marks the end of the whole seconds: a fraction or a zone suffix.
    /// </summary>
    private static char[] C_STR_DATETIME_SUBTIMESPLITTER = new char[]{'+','-','Z','.'};
    private const string C_STR_BOOL_TRUE = "True";
    private const string C_STR_BOOL_FALSE = "False";

    public static string SerializeAsString( this bool value ) {
      
      if ( value )
        return C_STR_BOOL_TRUE;
        
      return C_STR_BOOL_FALSE;
    }

    public static bool DeserializeBool( this string value ) {

      if ( value == C_STR_BOOL_TRUE )
        return true;

      if ( value == C_STR_BOOL_FALSE )
        return false;

      throw new mfXmlException(value + " is an invalid bool value");
    }

    public static MemoryStream ConvertToMemoryStream( this string s ) {
      
      return new MemoryStream(Encoding.UTF8.GetBytes(s));
    }

    /// <summary>
    /// Splits on the first T, the date on '-' into three parts and the time on ':' into at most
    /// three, so a zone offset stays attached to the seconds; e.g. 12:30:05+01:00 gives hour 12,
    /// minute 30 and seconds text 05+01:00, which is cut to 05. The offset is not applied, and any
    /// failure, such as a missing T, is rethrown as mfXmlException with the original exception
    /// inside.
    /// </summary>
    public static DateTime ConvertToDateTime(this string dateTimeString) {
      
      try {
      
      //DATE AND TIME
      string[] arrDateTime = dateTimeString.Split( C_STR_DATETIME_DATEANDTIMESPLITTER, 2 );
      //DATE
      string[] arrDate = arrDateTime[0].Split( C_STR_DATETIME_DATESPLITTER, 3 );
      //TIME
      string[] arrTime = arrDateTime[1].Split( C_STR_DATETIME_TIMESPLITTER, 3 );
      
      int year = Convert.ToInt32( arrDate[0] );
      int month = Convert.ToInt32( arrDate[1] );
      int day = Convert.ToInt32( arrDate[2] );
      
      int hour = Convert.ToInt32( arrTime[0] );
      int min = Convert.ToInt32( arrTime[1] );
      
      string strSeconds = arrTime[2];
      //ignore fractional seconds and time zone
      if ( strSeconds.IndexOfAny( C_STR_DATETIME_SUBTIMESPLITTER, 0 ) > 0 )
        strSeconds = strSeconds.Split( C_STR_DATETIME_SUBTIMESPLITTER, 2 )[0];
      
      int seconds = Convert.ToInt32( strSeconds );
      
      return new DateTime( year, month, day, hour, min, seconds );
      }
      catch (Exception e) {
        throw new mfXmlException("Error in 'ConvertToDateTime' 4 '" + dateTimeString + "'", e);
      }
      
    }

    public static bool IsNullOrEmpty( this string value2Check ) {
      
      if ( value2Check == null )
        return true;
        
      if ( value2Check == string.Empty )
        return true;
      
      return false;
    }

    /// <summary>
    /// Supports exactly string, int, double, bool and CultureInfo; bool here is true only for the
    /// text True and false for anything else, unlike DeserializeBool, which throws.
    /// </summary>
    public static object ConvertToElementType(this string value, mfMapBaseElement mapElement) {
      
      if (mapElement.ElementType.Equals( typeof(string) ))
        return value;

      if ( mapElement.ElementType.Equals( typeof(int) ) )
        return Convert.ToInt32( value );

      if ( mapElement.ElementType.Equals( typeof(double) ) )
        return Convert.ToDouble( value );

      if ( mapElement.ElementType.Equals( typeof(bool) ) )
        return value == C_STR_BOOL_TRUE;

      if ( mapElement.ElementType.Equals( typeof(CultureInfo) ) )
        return typeof(CultureInfo).CreateInstance( new Type[]{ typeof(string) }, new object[]{ value } );
      
      throw new mfXmlException(mapElement.ElementType + " is not support by deserialization");
    }
    
    /// <summary>
    /// Any exception from the integer conversion means the text is not a number.
    /// </summary>
    public static bool IsNumber( this string value ) {
      
      try {
        Convert.ToInt32( value );
        return true;
      }
      catch {
        return false;
      }
    }
    
    public static int DeserializeEnumAsStringNumber( this string enumNumberValueAsString ) {
      
      return Convert.ToInt32( enumNumberValueAsString );
    }


  }

}
