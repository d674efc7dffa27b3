/*
 * Resolves the option as an OrionServerType enum value, with no default (null).
 */
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class ServerTypeValueResolver : EnumValueResolver<OrionServerType>
    {
        protected override OrionServerType? GetDefaultValue()
        {
            return null;
        }
    }
}
