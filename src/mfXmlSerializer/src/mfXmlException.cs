/*
 * Exception raised by the serializer for target type mismatches, refused types and unreadable
 * element values.
 */
namespace mfXmlSerializer
{
    using System;

    public class mfXmlException : Exception
    {
        public mfXmlException(string errorMessage) : base(errorMessage)
        {
        }

        public mfXmlException(string errorMessage, Exception innerEx) : base(errorMessage, innerEx)
        {
        }

    }
}
