/*
 * Marks a database downgrade failure in the update path inputs, adding nothing to the base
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
    public class DbDowngradeErrorException : AlgorithmInputValidationException
    {
        /// <summary>
        /// ReportProducts keeps its default of false here, so the product list is not written on
        /// serialization and a deserialized copy has ProductsWithErrors unset.
        /// </summary>
        public DbDowngradeErrorException(string message, IEnumerable<ProductModel> productsWithErrors)
            : base(message, productsWithErrors)
        {
        }

        protected DbDowngradeErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
