/*
 * Decides whether a packaged product may go ahead when its caller is a remote machine, by
 * comparing its version with the same product on a main server. Process returns Successful early
 * unless three things hold: the caller type is RemoteMachine, the role being compared is Main, and
 * the package's own role differs from it. The main-side product comes from the optional comparison
 * description. When none was given, it comes from the local registry role and a detector obtained
 * from the factory. A missing or older main product gives Failed, a newer one gives
 * FailedWithWarning, and equal versions pass.
 */
using System;
using ValteMex.Compatibility.Framework.Common;
using ValteMex.Compatibility.Framework.Interfaces;
using ValteMex.Compatibility.Framework.Resources;

namespace ValteMex.Compatibility.Framework.Evaluators
{
    internal class OrionCallerTypeVersionEvaluator : IEvaluator
    {
        private readonly IProductDetectorFactory productDetectorFactory;
        private readonly ProductDescription productDescription;
        /// <summary>
        /// May be null; Process then reads the server role and the installed product from the local
        /// machine instead.
        /// </summary>
        private readonly ProductDescription productDescriptionToCompare;

        /// <summary>
        /// Without a comparison description, every check runs against the local machine's state.
        /// </summary>
        public OrionCallerTypeVersionEvaluator(ProductDescription productDesc)
            : this(productDesc, null)
        {
        }
        
        public OrionCallerTypeVersionEvaluator(ProductDescription productDesc, ProductDescription productDescToCompare)
            : this(productDesc, productDescToCompare, new ProductDetectorFactory())
        {
        }

        /// <summary>
        /// Only productDescToCompare may be null; the other two arguments throw
        /// ArgumentNullException.
        /// </summary>
        public OrionCallerTypeVersionEvaluator(ProductDescription productDesc, ProductDescription productDescToCompare, IProductDetectorFactory productDetectorFactory)
        {
            if (productDesc == null)
                throw new ArgumentNullException("productDesc");
            if (productDetectorFactory == null)
                throw new ArgumentNullException("productDetectorFactory");
            productDescription = productDesc;
            productDescriptionToCompare = productDescToCompare;
            this.productDetectorFactory = productDetectorFactory;
        }

        /// <summary>
        /// Virtual, so a subclass can supply a role without reading the registry.
        /// </summary>
        protected virtual ServerRole GetInstalledServerRoleOnMachine()
        {
            return RegistrySettings.GetInstalledServerRole();
        }

        /// <summary>
        /// Returns null when the factory has no detector for the package's Id or when the detector
        /// reports nothing installed; Process treats null as "not installed".
        /// </summary>
        protected virtual ProductDescription GetInstalledProduct()
        {
            ProductDescription productDescription;
            IProductDetector detector;
            if ((productDetectorFactory.TryGetDetectorForProduct(this.productDescription.Id, out detector) && detector.TryGetInstalledProductInfo(out productDescription)))
                return productDescription;
            return null;
        }

        public EvaluatorResult Process()
        {
            // Callers other than remote machines pass without any version check.
            if (productDescription.GetCallerType() != CallerType.RemoteMachine)
                return new EvaluatorResult(EvaluatorStatus.Successful);

            bool isDescToCompareSpecified = productDescriptionToCompare != null;
            ServerRole serverRole = isDescToCompareSpecified ? productDescriptionToCompare.GetServerRole() : GetInstalledServerRoleOnMachine();

            // Only a Main role is checked; any other role passes.
            if (serverRole != ServerRole.Main) return new EvaluatorResult(EvaluatorStatus.Successful);

            // the same server role, nothing to compare
            if (serverRole == productDescription.GetServerRole())
                return new EvaluatorResult(EvaluatorStatus.Successful);
            // At this point the role is Main and the package's role differs from it.
            ProductDescription mainProduct = isDescToCompareSpecified
                                          ? productDescriptionToCompare
                                          : GetInstalledProduct();

            // product is not installed, or packaged version is higher than installed one
            if (mainProduct == null || productDescription.Version > mainProduct.Version)
            {
                // Failed example: a package at 2.1 against a main product at 2.0 (or none) lands
                // here.
                string message = string.Format(Strings.PRODUCT_IS_NOT_INSTALLED_ON_MAIN_SERVER,
                        productDescription.Id,
                        productDescription.Version);
                return new EvaluatorResult(EvaluatorStatus.Failed, new Message(message, MessageCodes.ProductIsNotInstalledOnMain));
            }

            // packaged version is lower then installed one
            if (productDescription.Version < mainProduct.Version)
            {
                // An older package only warns; for example, a package at 2.0 against a main
                // product at 2.1 lands here.
                EvaluatorStatus status = EvaluatorStatus.FailedWithWarning;
                string message = string.Format(Strings.PRODUCT_REQUIRES_HIGHER_VERSION_OF_ANOTHER_PRODUCT,
                        productDescription.Id,
                        productDescription.Version,
                        mainProduct.Id,
                        mainProduct.Version);
                // Both descriptions travel with the message as arguments, package first and main
                // product second.
                return new EvaluatorResult(status, new Message(message, MessageCodes.ProductRequiresHigherVersionOfAnotherProduct,
                                                               new System.Collections.Generic.List<object> {productDescription, mainProduct}));
            }

            // Reached only when both versions are equal.
            return new EvaluatorResult(EvaluatorStatus.Successful);
        }
    }
}
