/*
 * Adds a Begin/End pair on top of the host-based execute; EndExecute must be passed the
 * IAsyncResult that BeginExecute returned.
 */
using System;

namespace ValteMex.JobEngine
{
    public interface IAsyncJob : IJob2
		{
			IAsyncResult BeginExecute(IJobExecutionHost host, AsyncCallback callback, object stateObject);
			void EndExecute(IAsyncResult result);
		}
}
