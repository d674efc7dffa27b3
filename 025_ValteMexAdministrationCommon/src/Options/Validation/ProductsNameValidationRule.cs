namespace ValteMex.Administration.Common.Options.Validation
{
    /// <summary>
    /// Validation rule for the "Products" install option that checks product name format
    /// </summary>
    internal class ProductsNameValidationRule : RegexValidationRule
    {
        /// <summary>
        /// Regex pattern to match the acceptable install program product name format
        /// </summary>
        private const string ProductsNamePattern = @"^[a-zA-Z]+\s*(\,\s*[a-zA-Z]+\s*)*$";

        /// <summary>
        /// Validation rule for the "Products" install option that checks product name format
        /// </summary>
        public ProductsNameValidationRule()
            : base(ProductsNamePattern)
        {
        }
    }
}
