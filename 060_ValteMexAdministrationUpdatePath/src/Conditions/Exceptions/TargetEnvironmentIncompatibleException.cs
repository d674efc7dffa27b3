/*
 * Reports target environment incompatibilities, passing true as the report flag through the
 * constructor without a bottom message, so the pairs are serialized while the AdditionalMessage
 * entry holds null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions
{
    [Serializable]
    public class TargetEnvironmentIncompatibleException : EnvironmentIncompatibleException
    {
        public TargetEnvironmentIncompatibleException(string message, IEnumerable<Tuple<ProductModel, ProductModel>> productsWithErrors)
            : base(message, productsWithErrors,true)
        {
        }

        protected TargetEnvironmentIncompatibleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
