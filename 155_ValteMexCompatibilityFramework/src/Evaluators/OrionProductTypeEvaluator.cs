/*
 * Decides whether a product may be installed, either against the product family and server role
 * found on this machine or against a second product description. Process picks the mode, and
 * ApplyProductTypeRules selects the configured rules whose product type matches the product being
 * checked. Each selected rule is then tested against the installed (or compared) type through its
 * AllowInstallTo and LogicalGroup lists. Both sides of every comparison are built as
 * case-insensitive strings by the two CreateProductType overloads. These strings are either
 * "Family.Role" or just "Family" when roles are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Compatibility.Framework.Common;
using ValteMex.Compatibility.Framework.Configuration;
using ValteMex.Compatibility.Framework.Interfaces;
using ValteMex.Compatibility.Framework.Resources;

namespace ValteMex.Compatibility.Framework.Evaluators
{
    internal class OrionProductTypeEvaluator : IEvaluator
    {
        /// <summary>
        /// String used for an Unspecified family, so a rule can list it explicitly to match a
        /// machine with nothing installed.
        /// </summary>
        public const string EmptyProductType = "None";

        private readonly OrionProductTypeConfiguration productTypeConfiguration;

        private readonly ProductDescription productDescription;

        private readonly ProductDescription productDescriptionToCompare;

        public OrionProductTypeEvaluator(ProductDescription productDesc)
            : this(productDesc, null)
        {
        }

        /// <summary>
        /// Uses the shared OrionProductTypeConfiguration.Instance; a null second description
        /// selects the machine comparison in Process.
        /// </summary>
        public OrionProductTypeEvaluator(ProductDescription productDesc, ProductDescription productDescToCompare)
            : this(productDesc, productDescToCompare, OrionProductTypeConfiguration.Instance)
        {
            productDescription = productDesc;
            productDescriptionToCompare = productDescToCompare;
        }

        public OrionProductTypeEvaluator(
            ProductDescription productDesc,
            ProductDescription productDescToCompare,
            OrionProductTypeConfiguration productTypeConfiguration)
        {
            this.productTypeConfiguration = productTypeConfiguration;
            productDescription = productDesc;
            productDescriptionToCompare = productDescToCompare;
        }

        /// <summary>
        /// A subclass can override this to supply the installed family without reading
        /// RegistrySettings.
        /// </summary>
        protected virtual ProductFamily GetInstalledProductTypeOnMachine()
        {
            return RegistrySettings.GetInstalledProductFamily();
        }

        /// <summary>
        /// A subclass can override this to supply the installed role without reading
        /// RegistrySettings.
        /// </summary>
        protected virtual ServerRole GetInstalledServerRoleOnMachine()
        {
            return RegistrySettings.GetInstalledServerRole();
        }

        /// <summary>
        /// An Unspecified family yields EmptyProductType whatever the role, so the role is never
        /// shown alone.
        /// </summary>
        private string CreateProductType(ProductFamily productFamily, ServerRole role, bool compareOnlyProductFamily)
        {
            if (productFamily == ProductFamily.Unspecified)
            {
                return EmptyProductType;
            }

            if (compareOnlyProductFamily == false)
            {
                return String.Format("{0}.{1}", productFamily, role);
            }

            return productFamily.ToString();
        }

        /// <summary>
        /// Trims a configured type to its family part when roles are ignored: "A.B" becomes "A". A
        /// string with no dot, or one starting with a dot such as ".B", is returned unchanged.
        /// </summary>
        private string CreateProductType(string productType, bool compareOnlyProductFamily)
        {
            if (compareOnlyProductFamily)
            {
                int indexOfDot = productType.IndexOf('.');
                if (indexOfDot > 0)
                {
                    return productType.Substring(0, indexOfDot);
                }
            }

            return productType;
        }

        private EvaluatorResult ApplyProductTypeRules(bool compareTwoProducts = false)
        {
            ProductFamily currentlyInstalledProductFamily = compareTwoProducts
                                                                ? productDescriptionToCompare.GetProductFamily()
                                                                : GetInstalledProductTypeOnMachine();
            ServerRole currentlyInstalledServerRole = compareTwoProducts
                                                          ? productDescriptionToCompare.GetServerRole()
                                                          : GetInstalledServerRoleOnMachine();

            // Roles are ignored when the installed side has a known family but no role, or when
            // the product being checked has no role, because a role-less side cannot match a
            // "Family.Role" string.
            bool compareOnlyProductFamily =
                (currentlyInstalledProductFamily != ProductFamily.Unspecified &&
                currentlyInstalledServerRole == ServerRole.Unspecified) ||
                (productDescription.GetServerRole() == ServerRole.Unspecified);

            // Selects rules whose ProductType, reduced the same way, equals the checked product's
            // type. If none match, the loop is skipped and the result is success.
            IEnumerable<ProductTypeRule> applicableRules = productTypeConfiguration.Rules
                .Where(p => CreateProductType(p.ProductType, compareOnlyProductFamily)
                    .Equals(CreateProductType(
                        productDescription.GetProductFamily(), 
                        productDescription.GetServerRole(), 
                        compareOnlyProductFamily
                    ), StringComparison.OrdinalIgnoreCase));

            EvaluatorResult result = null;

            foreach (ProductTypeRule rule in applicableRules)
            {
                // Reset for every rule; the first failing rule ends the loop, so a later rule
                // cannot overwrite its failure.
                result = null;

                // Only applies to AppMain callers: the installed type must appear in
                // AllowInstallTo. When nothing is installed it is compared as "None", so that
                // entry must be listed for the check to pass.
                if (productDescription.GetCallerType() == ProcessCallerType.AppMain &&
                    rule.AllowInstallTo.Any(p => CreateProductType(p, compareOnlyProductFamily)
                        .Equals(CreateProductType(
                            currentlyInstalledProductFamily,
                            currentlyInstalledServerRole,
                            compareOnlyProductFamily),
                        StringComparison.OrdinalIgnoreCase
                    )) == false)
                {
                    result = FailedResult(compareTwoProducts, compareOnlyProductFamily, currentlyInstalledProductFamily,
                                          currentlyInstalledServerRole);
                }

                // Skipped when nothing is installed; otherwise the installed type must belong to
                // the rule's LogicalGroup.
                if (currentlyInstalledProductFamily != ProductFamily.Unspecified &&
                    rule.LogicalGroup.Any(p => CreateProductType(p, compareOnlyProductFamily)
                        .Equals(CreateProductType(
                            currentlyInstalledProductFamily,
                            currentlyInstalledServerRole,
                            compareOnlyProductFamily),
                        StringComparison.OrdinalIgnoreCase
                    )) == false)
                {
                    result = FailedResult(compareTwoProducts, compareOnlyProductFamily, currentlyInstalledProductFamily,
                                          currentlyInstalledServerRole);
                }

                if (result != null)
                {
                    return result;
                }
            }
            // Any failure has already returned inside the loop, so reaching this line means every
            // applicable rule passed.
            return result ?? SuccessfulResult();
        }

        /// <summary>
        /// The format gets the checked product's type as {0} and the installed or compared type as
        /// {1}, both reduced by the same compareOnlyProductFamily choice used in the test. The
        /// message code is the same in both modes.
        /// </summary>
        private EvaluatorResult FailedResult(bool compareTwoProducts, bool compareOnlyProductFamily,
                                             ProductFamily currentlyInstalledProductFamily,
                                             ServerRole currentlyInstalledServerRole)
        {
            return new EvaluatorResult(EvaluatorStatus.Failed,
                                       new Message(
                                           String.Format(
                                               compareTwoProducts
                                                   ? Strings.PRODUCT_TYPE_IS_NOT_COMPATIBLE_WITH_ANOTHER
                                                   : Strings.PRODUCT_TYPE_IS_NOT_SUPPORTED,
                                               CreateProductType(
                                                   productDescription.GetProductFamily(),
                                                   productDescription.GetServerRole(), 
                                                   compareOnlyProductFamily
                                               ),
                                               CreateProductType(
                                                   currentlyInstalledProductFamily,
                                                   currentlyInstalledServerRole,
                                                   compareOnlyProductFamily)
                                               ),
                                           MessageCodes.ProductTypeIsNotCompatibleWithAnother));
        }

        private EvaluatorResult SuccessfulResult()
        {
            return new EvaluatorResult(EvaluatorStatus.Successful);
        }

        /// <summary>
        /// A second description switches the comparison from the machine's registry values to that
        /// product's family and role.
        /// </summary>
        public EvaluatorResult Process()
        {
            if (productDescriptionToCompare != null)
            {
                return ApplyProductTypeRules(true);
            }

            return ApplyProductTypeRules();
        }
    }
}
