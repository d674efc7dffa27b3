/*
 * Reports products whose source environment lacks products they depend on, carrying the missing
 * models beside the products with errors. GetObjectData stores the missing models under one shared
 * key and the deserializing constructor reads them back, while the public constructor passes false
 * as the base report flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions
{
    [Serializable]
    public class SourceEnvironmentDependentProductMissingException : AlgorithmInputValidationException
    {
        /// <summary>
        /// One key for both write and read keeps the two serialization paths in step.
        /// </summary>
        private const string Missingproductmodels = "MissingProductModels";

        public IEnumerable<ProductModel> MissingProductModels { get; private set; }

        public SourceEnvironmentDependentProductMissingException(string message, IEnumerable<ProductModel> productsWithErrors, IEnumerable<ProductModel> missingProductModels)
            : base(message, productsWithErrors, false)
        {
            Require.NotNull(missingProductModels, "missingProductModels");
            MissingProductModels = missingProductModels;
        }

        protected SourceEnvironmentDependentProductMissingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The cast type must match what GetObjectData stored under the same key.
            MissingProductModels = (IEnumerable<ProductModel>)info.GetValue(Missingproductmodels, typeof(IEnumerable<ProductModel>));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(Missingproductmodels, MissingProductModels);
        }
    }
}
