/*
 * Reports source environment incompatibilities with a bottom message, passing true as the report
 * flag so GetObjectData writes the pairs, their text forms, the bottom message and the link, and
 * deserialization restores the pairs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions
{
    [Serializable]
    public class SourceEnvironmentIncompatibleException : EnvironmentIncompatibleException
    {
        public SourceEnvironmentIncompatibleException(string message, string bottomMessage, IEnumerable<Tuple<ProductModel, ProductModel>> productsWithErrors)
            : base(message, bottomMessage, productsWithErrors, true)
        {
        }

        protected SourceEnvironmentIncompatibleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
