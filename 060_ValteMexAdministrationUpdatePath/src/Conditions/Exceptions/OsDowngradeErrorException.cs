/*
 * Signals an operating system downgrade error for the given products, passing false as the base
 * report flag and adding no fields, so serialization is left to the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions
{
    [Serializable]
    public class OsDowngradeErrorException : AlgorithmInputValidationException
    {
        public OsDowngradeErrorException(string message, IEnumerable<ProductModel> productsWithErrors)
            : base(message, productsWithErrors, false)
        {
        }

        protected OsDowngradeErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
