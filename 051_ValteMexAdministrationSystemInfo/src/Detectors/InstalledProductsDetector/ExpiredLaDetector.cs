/*
 * Decides whether a product should be hidden because it holds only expired evaluation-style
 * licenses. IsExpiredProductEvaluation first requires the product to match one fixed id. It then
 * selects licenses whose ProductName matches the product's LicenseName, ignoring case, and
 * requires every selected license to be expired and of an evaluation-style type. The outcome is
 * logged at info level and returned.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class ExpiredLaDetector: IExpiredLaDetector
    {
        private readonly ILogger log;

        public ExpiredLaDetector(ILoggerFactory loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            log = loggerFactory.Create(this);
        }

        public bool IsExpiredProductEvaluation(ProductModel productModel, IEnumerable<ProductModel> detectedModules, IEnumerable<LicenseDetailModel> licenses)
        {
            // The && short-circuits, so licenses are scanned only for the one fixed product id.
            var hasInvalidLaEvalLicense = productModel.IsEqual("OrionLogManager") && HasOnlyExpiredEvalLicense(productModel, licenses);
            log.Info($"Checking if is expired LA evaluation: ${hasInvalidLaEvalLicense}");
            return hasInvalidLaEvalLicense;
        }

        private static bool HasOnlyExpiredEvalLicense(ProductModel productModel, IEnumerable<LicenseDetailModel> licenses)
        {
            var productLicense = licenses.Where(x => x.ProductName.EqualsIgnoreCase(productModel.LicenseName)).ToArray();
            // An empty match gives false, so a product with no license at all is not treated as an
            // expired evaluation. A single unexpired license also gives false: with one expired
            // Evaluation license and one unexpired license, All fails.
            return productLicense.Length != 0 && productLicense.All(IsExpiredEvaluationLicense);
        }

        private static bool IsExpiredEvaluationLicense(LicenseDetailModel licenseDetail)
        {
            return licenseDetail.IsExpired && IsEvaluationLicense(licenseDetail);
        }

        private static bool IsEvaluationLicense(LicenseDetailModel licenseDetail)
        {
            // && binds tighter than ||, so Trial counts only when IsTempKey is set. Evaluation and
            // Competitive count whatever the temp-key flag.
            return licenseDetail.LicenseType == LicenseTypeEnum.Evaluation || licenseDetail.LicenseType == LicenseTypeEnum.Competitive ||
                   licenseDetail.LicenseType == LicenseTypeEnum.Trial && licenseDetail.IsTempKey;
        }
    }
}
