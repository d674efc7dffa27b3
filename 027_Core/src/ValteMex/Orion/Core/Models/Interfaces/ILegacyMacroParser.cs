/*
 * Contract for expanding macros in a message, exposing network object data.
 */
using ValteMex.Orion.Core.Common.Alerting;

namespace ValteMex.Orion.Core.Models.Interfaces
{
	public interface ILegacyMacroParser
	{
		NetObjectData NetObject { get; }

		string ParseMacros(string messageWithMacros);
	}
}
