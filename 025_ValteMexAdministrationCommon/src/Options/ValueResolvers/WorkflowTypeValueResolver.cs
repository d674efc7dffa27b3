/*
 * Resolves the option as an InstallationWorkflow enum value, with no default (null).
 */
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class WorkflowTypeValueResolver : EnumValueResolver<InstallationWorkflow>
    {
        protected override InstallationWorkflow? GetDefaultValue()
        {
            return null;
        }
    }
}
