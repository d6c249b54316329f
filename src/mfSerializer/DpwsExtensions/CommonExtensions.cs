/*
 * Reflection and stream helpers for the serializer: one method tells a user-defined class from a
 * framework class by its full name, one builds an instance through a chosen constructor, and two
 * methods with the same body decode a memory stream's contents as UTF-8 text.
 */
namespace mfXmlSerializer
{
    using System;
    using System.IO;
    using System.Text;
    using System.Reflection;

    public static class mfCommonExtensions
    {
        private const
        string C_STR_TYPE_SYSTEM_NAMESPACE_PREFIX = "System.";

        public
        static bool IsCustomClass(this Type type)
        {
            // IndexOf gives 0 only when the full name starts with "System.", so any class outside
            // that prefix counts as custom, and value types never do.
            if (type.IsClass &&
                type.FullName.IndexOf(C_STR_TYPE_SYSTEM_NAMESPACE_PREFIX) != 0)
                return true;
           
            return false;
        }

        /// <summary>
        /// Great!
        /// I avoid default ctor construction.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public 
        static object CreateInstance(this Type type, 
            Type[] ctorTypes, 
            object[] paraValues)
        {
            // GetConstructor matches the exact parameter types, so empty arrays select the
            // parameterless constructor, which Deserialize uses for child objects.
            return type.GetConstructor(ctorTypes).Invoke(paraValues);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="ms">The ms.</param>
        /// <returns></returns>
        public
        static string ConvertMemoryStreamToString(this MemoryStream ms)
        {
            // ToArray returns every byte written, whatever the current Position is.
            Byte [] buffer    = ms.ToArray();
            Char [] charArray = Encoding.UTF8.GetChars(buffer);
            String content    = new String(charArray);
            return content;
        }

        public
        static string ConvertToString(this MemoryStream ms)
        {
            Byte [] buffer    = ms.ToArray();
            Char [] charArray = Encoding.UTF8.GetChars(buffer);
            String content    = new String(charArray);
            return content;
        }
    }
}
