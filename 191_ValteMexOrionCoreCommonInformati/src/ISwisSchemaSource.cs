/*
 * Supplies a whole SwisSchema, the value type both schema caches hold.
 */
namespace ValteMex.Orion.Core.Common.InformationService
{
    public interface ISwisSchemaSource
    {
        SwisSchema GetSwisSchema();
    }
}
