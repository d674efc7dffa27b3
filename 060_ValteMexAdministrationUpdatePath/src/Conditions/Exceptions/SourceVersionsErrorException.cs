/*
 * Signals version errors in the source products, passing false as the base report flag and adding
 * no fields, so construction and serialization are left entirely to the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions
{
    [Serializable]
    public class SourceVersionsErrorException : AlgorithmInputValidationException
    {
        public SourceVersionsErrorException(string message, IEnumerable<ProductModel> productsWithErrors)
            : base(message, productsWithErrors, false)
        {
        }

        protected SourceVersionsErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
