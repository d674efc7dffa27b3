/*
 * Resolves the option as a ValidationPolicy enum value and supplies no default (null).
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class RemoteCertificateValidationPolicyValueResolver : EnumValueResolver<ValidationPolicy>
    {
        protected override ValidationPolicy? GetDefaultValue()
        {
            return null;
        }
    }
}
