/*
 * Orion description fixed to id "UIM" and the UnifiedITManager family; the two-argument form
 * inherits the LocalMachine caller-type default.
 */
namespace ValteMex.Compatibility.Framework
{
    public class UIMProductDescription : OrionProductDescription
    {
        public UIMProductDescription(ProductVersion version, ServerRole role, CallerType callerType)
            : base("UIM", version, ProductFamily.UnifiedITManager, role, callerType)
        {
        }

        public UIMProductDescription(ProductVersion version, ServerRole role)
            : base("UIM", version, ProductFamily.UnifiedITManager, role)
        {}
    }
}
