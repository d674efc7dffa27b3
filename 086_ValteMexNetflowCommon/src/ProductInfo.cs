/*
 * Supplies the product's lowercase short module name as a fixed string.
 */
namespace  ValteMex.Netflow.Common
{
    public static class ProductInfo
    {
        public static string ShortModuleName
            => "nta";
    }
}
