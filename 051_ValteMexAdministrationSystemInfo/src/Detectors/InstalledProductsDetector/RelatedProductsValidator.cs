/*
 * Accepts an installed product only when its name is not null, and logs the upgrade code of each
 * product rejected for a null name.
 */
using System;

using ValteMex.Administration.Contract.Logger;

using static ValteMex.Administration.Contract.Utils.Require;


namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class RelatedProductsValidator : IRelatedProductsValidator
    {
        private readonly ILogger logger;

        public RelatedProductsValidator(Func<Type, ILogger> loggerFactory)
        {
            NotNull(loggerFactory, nameof(loggerFactory));

            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// An empty string still passes; only null is rejected.
        /// </summary>
        public bool IsValid(Guid upgradeCode, string productName)
        {
            if (productName == null)
            {
                logger.InfoFormat("Product with invalid ProductName was detected - based on the upgrade code {0}", upgradeCode);

                return false;
            }

            return true;
        }
    }
}
