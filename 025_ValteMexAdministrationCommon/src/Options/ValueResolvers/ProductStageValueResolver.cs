/*
 * Resolves a ProductStage option, yielding null rather than the enum's zero value when the key is
 * missing or the text does not parse.
 */
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class ProductStageValueResolver : EnumValueResolver<ProductStage>
    {
        protected override ProductStage? GetDefaultValue()
        {
            return null;
        }
    }
}
