/*
 * Abstracts the current UTC time so consumers can be given a substitute clock.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Shared
{
	public interface IDateTimeProvider
	{
		DateTime UtcNow { get; }
	}
}
