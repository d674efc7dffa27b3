namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Optional details given when a product's licensing is initialized.
    /// </summary>
    public class ProductDetails
    {
        public int? LicenseTemplateId { get; set; }

        public bool PrepareForNoEvalActivate { get; set; }
    }
}
