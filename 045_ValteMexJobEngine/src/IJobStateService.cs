/*
 * Gives a job stream access to its stored state for reading and writing, and Clear to discard that
 * state.
 */
using System.IO;

namespace ValteMex.JobEngine
{
	public interface IJobStateService
	{
		Stream OpenRead();

		Stream OpenWrite();

		void Clear();
	}
}
