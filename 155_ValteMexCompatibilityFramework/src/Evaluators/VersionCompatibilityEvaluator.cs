/*
 * Decides whether a product version can coexist with other products and reports the outcome as an
 * EvaluatorResult. When a second product is supplied, Process checks the compatibility rules
 * between the two products in both directions. Otherwise, Process first checks this product's own
 * rules against each product that a detector finds installed. It then checks each installed known
 * product's rules against this product. Rules come from a ProductDescriptionHelper built on the
 * configuration loader, and the version comparison itself is delegated to a rule type named in the
 * owning product's version configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Compatibility.Framework.Common;
using ValteMex.Compatibility.Framework.Configuration;
using ValteMex.Compatibility.Framework.Interfaces;
using ValteMex.Compatibility.Framework.Resources;
using ValteMex.Compatibility.Framework.Rules;

namespace ValteMex.Compatibility.Framework.Evaluators
{
    /// <summary>
    /// Holds no mutable state beyond the constructor arguments, so repeated Process calls rerun
    /// detection and rule lookup each time.
    /// </summary>
    class VersionCompatibilityEvaluator : IEvaluator
    {
        private readonly IRuleFactory ruleFactory;
        private readonly IProductDetectorFactory productDetectorFactory;
        private readonly ProductDescription productDescription;
        private readonly ProductDescription productDescriptionToCompare;
        private readonly ProductDescriptionHelper productDescriptionHelper;

        /// <summary>
        /// A null comparison product sends Process down the installed-products path instead of the
        /// pairwise check.
        /// </summary>
        public VersionCompatibilityEvaluator(ProductDescription productDesc)
            : this(productDesc, null)
        {}

        public VersionCompatibilityEvaluator(ProductDescription productDesc, ProductDescription productDescToCompare)
            : this (productDesc, productDescToCompare, new RuleFactory(), new ProductDetectorFactory(), new ConfigurationLoader())
        { }

        /// <summary>
        /// The configuration loader is used only to build the helper that answers rule and
        /// version-configuration lookups.
        /// </summary>
        public VersionCompatibilityEvaluator(ProductDescription productDesc, ProductDescription productDescToCompare, IRuleFactory ruleFactory, IProductDetectorFactory productDetectorFactory, IConfigurationLoader configLoader)
        {
            this.ruleFactory = ruleFactory;
            productDescription = productDesc;
            productDescriptionToCompare = productDescToCompare;
            this.productDetectorFactory = productDetectorFactory;
            productDescriptionHelper = new ProductDescriptionHelper(configLoader);
        }

        public EvaluatorResult Process()
        {
            if (productDescriptionToCompare != null)
            {
                return AreProductsCompatible();
            }
            else
            {
                // Installed products are checked against this product only if this product's own
                // rules pass; the first non-successful result is what the caller gets.
                EvaluatorResult result = IsThisProductCompatibleWithTheOthers();
                if (result.Status == EvaluatorStatus.Successful)
                {
                    result = AreInstalledProductsCompatibleWithThisOne();
                }
                return result;
            }
        }

        private EvaluatorResult IsThisProductCompatibleWithTheOthers()
        {
            var compartibleProducts = productDescriptionHelper.GetCompatibleProductRulesFor(productDescription);
            // A product with no compatibility rules, whether null or empty, counts as compatible
            // with everything.
            if (compartibleProducts == null || !compartibleProducts.Any())
            {
                return SuccessfulResult();
            }

            // Keeps the first failing result; later failures can still append messages to it, so
            // the first status is returned with the messages from every failure.
            EvaluatorResult requriedNonCompatibleResult = null;

            foreach (var compartibleProd in compartibleProducts)
            {
                IProductDetector detector;
                // A rule whose product has no detector is skipped entirely, even when it is marked
                // Required.
                if (productDetectorFactory.TryGetDetectorForProduct(compartibleProd.Id, out detector))
                {
                    ProductDescription installedProd;
                    // Installed product: compare versions. Not installed but Required:
                    // RequirementsNotMet. Not installed and optional: ignored.
                    if (detector.TryGetInstalledProductInfo(out installedProd))
                    {
                        EvaluatorResult evRes = VersionCompareLogic(productDescription, installedProd, compartibleProd);
                        if (evRes.Status != EvaluatorStatus.Successful)
                        {
                            requriedNonCompatibleResult = requriedNonCompatibleResult ?? evRes;

                            // When the rule produced no readable message, a generic one naming
                            // this product's version and the required minimal version is attached
                            // to the kept result, not to evRes when an earlier failure exists.
                            if (evRes.Message == null || string.IsNullOrEmpty(evRes.Message.Content))
                            {
                                requriedNonCompatibleResult.Messages.Add(new Message(
                                    string.Format(Strings.PRODUCT_REQUIRES_HIGHER_VERSION_OF_ANOTHER_PRODUCT,
                                    productDescription.Id, productDescription.Version, compartibleProd.Id, compartibleProd.MinimalVersion),
                                    MessageCodes.ProductRequiresHigherVersionOfAnotherProduct
                                    , new List<object> { productDescription, new ProductDescription(compartibleProd.Id, new ProductVersion(compartibleProd.MinimalVersion)) })
                                    );
                            }
                        }
                    }
                    else if (compartibleProd.Required)
                    {
                        EvaluatorResult evRes = new EvaluatorResult(
                            EvaluatorStatus.RequirementsNotMet,
                            new Message(
                            string.Format(
                                    Strings
                                    .PRODUCT_REQUIRES_HIGHER_VERSION_OF_ANOTHER_PRODUCT,
                                    productDescription.Id, productDescription.Version, compartibleProd.Id, compartibleProd.MinimalVersion),
                            MessageCodes.ProductRequiresHigherVersionOfAnotherProduct
                            , new List<object> { productDescription, new ProductDescription(compartibleProd.Id, new ProductVersion(compartibleProd.MinimalVersion)) })
                            );
                        requriedNonCompatibleResult = requriedNonCompatibleResult ?? evRes;
                    }
                }
            }

            // Success only if no rule failed, for example when every rule is optional and its
            // product is absent.
            return requriedNonCompatibleResult ?? new EvaluatorResult(EvaluatorStatus.Successful);
        }

        private EvaluatorResult AreInstalledProductsCompatibleWithThisOne()
        {
            // Scans every known product rather than the rule list, because the rules here belong
            // to the installed products and point at this one.
            foreach (var prodConstant in KnownProducts.AllProducts)
            {
                IProductDetector detector;
                ProductDescription installedProd;
                if (productDetectorFactory.TryGetDetectorForProduct(prodConstant, out detector)
                    && detector.TryGetInstalledProductInfo(out installedProd))
                {
                    // Looks up the installed product's rule about this product's Id; installed
                    // products without such a rule impose nothing.
                    CompatibleProductConfiguration compatibileRule = productDescriptionHelper.GetCompatibleProductRuleFor(installedProd, productDescription.Id);
                    if (compatibileRule != null)
                    {
                        EvaluatorResult evRes = VersionCompareLogic(installedProd, productDescription, compatibileRule);
                        if (evRes.Status != EvaluatorStatus.Successful)
                        {
                            // A fallback message is added only when Message is null, and here it
                            // has no attached product objects, unlike the messages in the other
                            // method.
                            if (evRes.Message == null)
                            {
                                evRes.Messages.Add(
                                    new Message(
                                        string.Format(Strings
                                            .PRODUCT_REQUIRES_HIGHER_VERSION_OF_ANOTHER_PRODUCT,
                                            installedProd.Id, installedProd.Version, compatibileRule.Id, compatibileRule.MinimalVersion),
                                        MessageCodes.ProductRequiresHigherVersionOfAnotherProduct
                                    )
                                );
                            }

                            // The first installed product whose rule fails ends the scan, so later
                            // installed products are never checked.
                            return evRes;
                        }
                    }
                }
            }

            return SuccessfulResult();
        }

        private EvaluatorResult AreProductsCompatible()
        {
            // For products A and B, A's rule about B is checked first, then B's rule about A, and
            // the second check runs only if the first passes.
            EvaluatorResult evRes = AreProductsCompatible(productDescription, productDescriptionToCompare);
            if (evRes.Status != EvaluatorStatus.Successful)
            {
                return evRes;
            }
            else
            {
                evRes = AreProductsCompatible(productDescriptionToCompare, productDescription);
            }
            return evRes;
        }


        /// <summary>
        /// Applies only the rules owned by firstProduct; having no rule about secondProduct means
        /// the pair is compatible in this direction.
        /// </summary>
        private EvaluatorResult AreProductsCompatible(ProductDescription firstProduct, ProductDescription secondProduct)
        {
            CompatibleProductConfiguration compatibileRule = productDescriptionHelper.GetCompatibleProductRuleFor(firstProduct, secondProduct.Id);
            if (compatibileRule != null)
            {
                return VersionCompareLogic(firstProduct, secondProduct, compatibileRule);
            }
            return new EvaluatorResult(EvaluatorStatus.Successful);
        }

        private EvaluatorResult VersionCompareLogic(ProductDescription logicOwner, ProductDescription comparedProduct, CompatibleProductConfiguration compatibileRule)
        {
            // The owner of the rule decides how versions are compared, through its own version
            // configuration, while the rule describes the other product.
            ProductVersionConfiguration logicOwnerVersionConfiguration = productDescriptionHelper.GetVersionConfigFor(logicOwner);
            if (logicOwnerVersionConfiguration == null
                || string.IsNullOrEmpty(logicOwnerVersionConfiguration.VersionCompatibilityRuleType))
            {
                // No configuration or an empty rule type name falls back to the default comparison
                // rule.
                return new VersionCompatibilityDefaultRule().VersionCompareLogic(comparedProduct, compatibileRule);
            }
            else
            {
                var rule = ruleFactory.GetRuleInstanceFor<IVersionCompatibilityRule>(logicOwnerVersionConfiguration.VersionCompatibilityRuleType);
                
                if (rule == null)
                {
                    // A configured rule type that the factory cannot resolve to an
                    // IVersionCompatibilityRule is treated as a configuration error and thrown
                    // rather than reported as a status.
                    throw new InvalidOperationException("Not a valid reference to VersionCompatibilityRule");
                }
                return rule.VersionCompareLogic(comparedProduct, compatibileRule);
            }
        }

                
        /// <summary>
        /// Shared by the early-exit paths that report success with no messages.
        /// </summary>
        private EvaluatorResult SuccessfulResult()
        {
            return new EvaluatorResult(EvaluatorStatus.Successful);
        }
    }
}
