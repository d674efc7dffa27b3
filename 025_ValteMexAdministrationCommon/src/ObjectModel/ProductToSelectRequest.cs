/*
 * Request data that selects a product by id and version string, along with its name and whether it
 * is an update.
 */
namespace ValteMex.Administration.Common.ObjectModel
{
    public class ProductToSelectRequest
    {
        public string Id { get; set; }
        public string Version { get; set; }
        public bool Selected { get; set; }
        public string Name { get; set; }
        public bool ProductToUpdate { get; set; }
    }
}
