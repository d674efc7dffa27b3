namespace ValteMex.Administration.Common.Options.Validation
{
    /// <summary>
    /// Validation rule for the "Products" install option that checks product name format
    /// </summary>
    internal class ProductsNameVersionValidationRule : RegexValidationRule
    {
        /// <summary>
        /// Regex pattern to match the acceptable install program product name and version format
        /// </summary>
        private const string ProductsNameVersionPattern = @"^([a-zA-Z]([a-zA-Z0-9\.])+(?<!\.)\:\d+((\.(\d+\.)?(\d+\.)?(\*|\d+)(?<=\*))|(\.\d+){3}))(\,[a-zA-Z]([a-zA-Z0-9\.])+(?<!\.)\:\d+((\.(\d+\.)?(\d+\.)?(\*|\d+)(?<=\*))|(\.\d+){3}))*$";

        /// <summary>
        /// Validation rule for the "Products" install option that checks product name format
        /// </summary>
        public ProductsNameVersionValidationRule()
            : base(ProductsNameVersionPattern)
        {
        }
    }
}
