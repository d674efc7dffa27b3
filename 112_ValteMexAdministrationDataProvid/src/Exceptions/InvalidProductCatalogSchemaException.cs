/*
 * Exception type for a product catalog that fails schema checks; it only forwards message, inner
 * exception and serialization data to the base Exception and adds no fields, so the caller
 * supplies all of the detail in the message.
 */
using System;
using System.Runtime.Serialization;


namespace ValteMex.Administration.DataProviders.Exceptions
{
    [Serializable]
    public class InvalidProductCatalogSchemaException : Exception
    {
        public InvalidProductCatalogSchemaException() { }

        public InvalidProductCatalogSchemaException(string message)
            : base(message)
        { }

        public InvalidProductCatalogSchemaException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected InvalidProductCatalogSchemaException(SerializationInfo info,
                                        StreamingContext context) : base(info, context)
        { }
    }
}
