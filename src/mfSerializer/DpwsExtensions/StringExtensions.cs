/*
 * Text conversions for the XML format. Booleans are the exact words "True" and "False", dates are
 * parsed from month/day/year hour:minute:second text, element text is converted to a property's
 * type, and enum values are read as integers. Bad bool or date text raises mfXmlException. Errors
 * from Convert in ConvertToElementType, IsNumber's callers and DeserializeEnumAsStringNumber are
 * not wrapped.
 */
namespace mfXmlSerializer
{
    using System;
    using System.Text;
    using System.Globalization;
    using System.IO;


    public static class mfStringExtensions
    {
        private const
        string C_STR_BOOL_TRUE = "True";

        private const
        string C_STR_BOOL_FALSE = "False";

        public
        static string SerializeAsString(this bool value)
        {
            if (value)
                return C_STR_BOOL_TRUE;

            return C_STR_BOOL_FALSE;
        }

        public
        static bool DeserializeBool(this string value)
        {
            // The comparison is exact and case-sensitive, so "true" or " True" reaches the
            // exception.
            if (value == C_STR_BOOL_TRUE)
                return true;

            if (value == C_STR_BOOL_FALSE)
                return false;
            
            throw new mfXmlException(value + " is an invalid bool value");
        }

        public
        static MemoryStream ConvertToMemoryStream(this string s)
        {
            // This is the same encoding that ConvertToString decodes, so text written to the
            // stream reads back unchanged.
            return new MemoryStream(Encoding.UTF8.GetBytes(s));  
        }

        public
        static DateTime ConvertToDateTime(this string dateTimeString)
        {
            DateTime dateTime;
            String[] arrDateAndTime, arrDate, arrTime;

            char[] CONSTARR_TIMESEPERATOR = { ':' };
            char[] CONSTARR_DATESEPERATOR = { '/', '.' };
            char[] CONSTARR_DATEANDTIMESEPERATOR = { ' ' };
            Int32 CONSTINT_INT32COUNT = 2;
            Int32 CONSTINT_INT32COUNT_3 = 3;

            try
            {
                // A limit of 2 keeps everything after the first space in the time part. The date
                // is then split on '/' or '.' and the time on ':', each into at most 3 parts.
                arrDateAndTime = dateTimeString.Split(CONSTARR_DATEANDTIMESEPERATOR, CONSTINT_INT32COUNT);
                arrDate = arrDateAndTime[0].Split(CONSTARR_DATESEPERATOR, CONSTINT_INT32COUNT_3);
                arrTime = arrDateAndTime[1].Split(CONSTARR_TIMESEPERATOR, CONSTINT_INT32COUNT_3);
                // Date parts are taken as month, day, year (indexes 0, 1, 2), the order
                // mfMapElement writes with "MM/dd/yyyy HH:mm:ss". Text shaped that way gives
                // arrDate = [MM, dd, yyyy], so arrDate[2] is the year.
                dateTime = new DateTime(
                    Convert.ToInt32(arrDate[2]),
                    Convert.ToInt32(arrDate[0]),
                    Convert.ToInt32(arrDate[1]),
                    Convert.ToInt32(arrTime[0]),
                    Convert.ToInt32(arrTime[1]),
                    Convert.ToInt32(arrTime[2]));
            }

            catch
            {
                // Any failure lands here: a missing space or part (index out of range),
                // non-numeric text, or a field out of DateTime's range. The message carries the
                // input text.
                throw new mfXmlException
                    ("Error in 'ConvertToDateTime' 4 '" + dateTimeString + "'");
            }

            return dateTime;
        }

        public
        static bool IsNullOrEmpty(this string value2Check)
        {
            // The result is the same as string.IsNullOrEmpty. WriteElementStringIfNotNull and
            // SetElement rely on it.
            if(value2Check == null) 
                return true;
            
            if(value2Check == string.Empty)
                return true;
            
            return false;
        }

        public static Object ConvertToElementType(this string value, mfMapElement mapElement)
        {
            // The type comes from the getter's return type. Only these five types are converted.
            if (mapElement.ElementType.Equals(typeof(String)))
                return value;
            if (mapElement.ElementType.Equals(typeof(Int32)))
                return Convert.ToInt32(value);
            if (mapElement.ElementType.Equals(typeof(Double)))
                return Convert.ToDouble(value);
            if (mapElement.ElementType.Equals(typeof(Boolean)))
                return (value == C_STR_BOOL_TRUE) ? true : false;
            
            if (mapElement.ElementType.Equals(typeof(CultureInfo)))
            {
                // A CultureInfo is built from its name through the one-string constructor.
                return typeof(CultureInfo).CreateInstance(
                    new Type[] { typeof(string) },
                    new object[] { value });
            }

            // DetermineSerializationStrategy marks every remaining "System." type as Element, so a
            // type such as Int64 is written without trouble but throws here when read.
            throw new mfXmlException(mapElement.ElementType + " is not support by deserialization");
        }

        public static bool IsNumber(this string value)
        {
            try
            {
                // Any text that Convert.ToInt32 accepts counts as a number. mfMapElement.Serialize
                // uses this to tell numeric enum text from an enum name.
                Convert.ToInt32(value);
                return true;
            }

            catch
            {
                return false;
            }
        }

        public static int DeserializeEnumAsStringNumber(this string enumNumberValueAsString)
        {
            // Enum elements are stored as their integer value, and the resulting int is passed
            // straight to the property setter.
            return Convert.ToInt32(enumNumberValueAsString);
        }
    }
}
