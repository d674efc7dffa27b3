using System;
using ValteMex.JobEngine;

namespace ValteMex.Orion.Core.Common.JobEngine
{
	/// <summary>
	/// The Job Engine scheduler as Orion code uses it (JobScheduler.GetMainInstance and
	/// GetLocalInstance): every IJobScheduler operation, disposed after use.
	/// </summary>
	public interface IJobSchedulerHelper : IJobScheduler, IDisposable
	{
	}
}
