/*
 * Exposes the LogEntrySource record that describes one log source type.
 */
using ValteMex.Orion.LogMgmt.Contract.DAL.Models;

namespace ValteMex.Orion.LogMgmt.Contract.DAL.Definitions
{
	public interface ILogSourceTypeDefinition
	{
		LogEntrySource LogSourceType { get; }
	}
}
