/*
 * Marks a product downgrade failure in the update path inputs, adding nothing to the base
 * behaviour except serializability.
 */
#region Usings

using System.Collections.Generic;
using System.Runtime.Serialization;

using ValteMex.Administration.ProductCatalog.Model;

#endregion

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions
{
    [System.Serializable]
    public class DowngradeErrorException : AlgorithmInputValidationException
    {
        /// <summary>
        /// ReportProducts keeps its default of false here, so the product list is not written on
        /// serialization and a deserialized copy has ProductsWithErrors unset.
        /// </summary>
        public DowngradeErrorException(string message, IEnumerable<ProductModel> productsWithErrors)
            : base(message, productsWithErrors)
        {
        }

        protected DowngradeErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
