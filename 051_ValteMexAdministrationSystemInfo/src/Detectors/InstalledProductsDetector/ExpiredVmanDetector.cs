/*
 * Flags one fixed product as an expired evaluation. It must match a fixed id, and every license
 * matched to its LicenseName must be expired and evaluation-style. The detected modules must also
 * include one of two fixed module ids. Matching is case-insensitive, and the result is logged at
 * info level.
 */
using System;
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
    public class ExpiredVmanDetector : IExpiredVmanDetector
    {
        private readonly ILogger log;

        public ExpiredVmanDetector(ILoggerFactory loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.log = loggerFactory.Create(this);
        }

        public bool IsExpiredProductEvaluation(ProductModel productModel, IEnumerable<ProductModel> detectedModules, IEnumerable<LicenseDetailModel> licenses)
        {
            // All three conditions must hold, evaluated left to right with short-circuiting. For
            // example, if the product matches and all its licenses are expired evaluations, but no
            // detected module has either id, the result is false.
            var hasInvalidEvalLicense = productModel.IsEqual("VMAN") && HasOnlyExpiredEvalLicense(productModel, licenses) &&
                                        detectedModules.Any(IsSamOrNpm);
            log.Info($"Checking if is expired VMAN evaluation: ${hasInvalidEvalLicense}");
            return hasInvalidEvalLicense;
        }

        private static bool IsSamOrNpm(ProductModel productModel)
        {
            // Matching is by Id only and ignores case, so a lower-case id still counts.
            return productModel.Id.EqualsIgnoreCase("SAM") || productModel.Id.EqualsIgnoreCase("NPM");
        }

        private static bool HasOnlyExpiredEvalLicense(ProductModel productModel, IEnumerable<LicenseDetailModel> licenses)
        {
            // Names are compared with the invariant culture ignoring case.
            var productLicense = licenses.Where(x => x.ProductName.Equals(productModel.LicenseName, StringComparison.InvariantCultureIgnoreCase)).ToArray();
            // No matching license gives false, and one unexpired or non-evaluation license among
            // them also gives false.
            return productLicense.Length != 0 && productLicense.All(IsExpiredEvaluationLicense);
        }

        private static bool IsExpiredEvaluationLicense(LicenseDetailModel licenseDetail)
        {
            return licenseDetail.IsExpired && IsEvaluationLicense(licenseDetail);
        }

        private static bool IsEvaluationLicense(LicenseDetailModel licenseDetail)
        {
            // Because && precedes ||, Trial qualifies only with IsTempKey, while Evaluation and
            // Competitive qualify regardless.
            return licenseDetail.LicenseType == LicenseTypeEnum.Evaluation || licenseDetail.LicenseType == LicenseTypeEnum.Competitive ||
                   licenseDetail.LicenseType == LicenseTypeEnum.Trial && licenseDetail.IsTempKey;
        }
    }
}
