/*
 * Base for archive writers that raise a static event shared by all instances, passing a storing
 * description with the owning task as sender.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using ValteMex.Pluggability;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diags.Extensions.Common
{
	public class ZipArchiveBase
	{
		protected readonly ITask task;

		public ZipArchiveBase(ITask task)
		{
			// A null task is rejected, so every raised event has a sender.
			if (task == null)
				throw new ArgumentNullException("task");
			this.task = task;
		}

		public static event EventHandler<StoringFileStatusChangedEventArgs> EngineRunStoringStatusChanged;

		protected void OnEngineRunStoringStatusChanged(string fileInfo)
		{
			// With no subscribers the event is null and nothing is raised.
			if (EngineRunStoringStatusChanged != null)
				EngineRunStoringStatusChanged(this.task, new StoringFileStatusChangedEventArgs(fileInfo));
		}
	}
}
