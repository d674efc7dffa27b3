/*
 * Maps between full entity type names and short net object prefixes, in either direction.
 */
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Web.Platform.Converters.Interfaces
{
    public interface IEntityAbbreviationLookup
    {
        string GetEntityFullName(string netObjectId);
        string GetEntityAbbreviation(string fullEntityName);
    }
}
