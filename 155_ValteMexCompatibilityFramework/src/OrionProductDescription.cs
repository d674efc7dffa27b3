/*
 * Product description that records family, server role and caller type in the property bag.
 */
namespace ValteMex.Compatibility.Framework
{
    public class OrionProductDescription : ProductDescription
    {
        public OrionProductDescription(string productId, ProductVersion version, ProductFamily family, ServerRole role,
            CallerType callerType)
            : base(productId, version)
        {
            // Values are stored as enum ToString text under the keys ProductFamily, ServerRole and
            // CallerType; the shorter constructor uses LocalMachine for the caller type.
            PropertyBag["ProductFamily"] = family.ToString();
            PropertyBag["ServerRole"] = role.ToString();
            PropertyBag["CallerType"] = callerType.ToString();
        }

        public OrionProductDescription(string productId, ProductVersion version, ProductFamily family, ServerRole role)
            : this(productId, version, family, role, CallerType.LocalMachine)
        { }
    }
}
