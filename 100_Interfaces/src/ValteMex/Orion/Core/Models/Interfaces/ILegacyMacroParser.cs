/*
 * Declares a contract for replacing macros in message text, which also exposes a NetObjectData
 * instance.
 */
using ValteMex.Orion.Core.Common.Alerting;

namespace ValteMex.Orion.Core.Models.Interfaces
{
    public interface ILegacyMacroParser
    {
        string ParseMacros(string messageWithMacros);
        NetObjectData NetObject { get; }
    }
}
