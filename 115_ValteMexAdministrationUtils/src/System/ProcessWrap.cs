using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils.System
{
	/// <summary>
	/// Wraps Process for tests. It does not dispose the wrapped process.
	/// </summary>
	public class ProcessWrap : IProcess
	{
		private readonly Process processInstance;

		public ProcessWrap(Process processInstance)
		{
			this.processInstance = processInstance;
			MainModule = new ProcessModuleWrap(processInstance);
		}

		public int Id
		{
			get { return processInstance.Id; }
		}

		public IProcessModule MainModule { get; }

		public int ExitCode
		{
			get { return processInstance.ExitCode; }
		}

		public ProcessStartInfo StartInfo
		{
			get { return processInstance.StartInfo; }
			set { processInstance.StartInfo = value; }
		}

		public void Kill()
		{
			processInstance.Kill();
		}

		public void Start()
		{
			processInstance.Start();
		}

		public bool WaitForExit(int milliseconds)
		{
			return processInstance.WaitForExit(milliseconds);
		}

		/// <summary>
		/// Wait until process finishes returning its exit code;
		/// returns <see cref="Task.FromCanceled{TResult}(CancellationToken)"/> if canceled.
		/// </summary>
		public Task<int> WaitForExitAsync(CancellationToken cancel)
		{
			try
			{
				if (processInstance.HasExited)
				{
					return Task.FromResult(processInstance.ExitCode);
				}
			}
			catch (InvalidOperationException)
			{
				// Already Exited
				return Task.FromResult(-1);
			}

			if (cancel.IsCancellationRequested)
			{
				return Task.FromCanceled<int>(cancel);
			}

			var tcs = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);

			// An array so the registration can be read inside the lambda and the local function
			// that it is itself assigned from.
			var registration = new CancellationTokenRegistration[1];

			try
			{
				if (cancel.CanBeCanceled)
				{
					registration[0] = cancel.Register(() =>
					{
						registration[0].Dispose();
						processInstance.Exited -= Exited;
						tcs.TrySetCanceled(cancel);
					});
				}

				processInstance.Exited += Exited;
				// Handler before EnableRaisingEvents, then HasExited rechecked, so an exit that
				// happens between the first check and the subscription is not missed.
				processInstance.EnableRaisingEvents = true;

				if (processInstance.HasExited)
				{
					// may be overloaded by a reentrant call
					return Task.FromResult(processInstance.ExitCode);
				}
			}
			catch (InvalidOperationException)
			{
				// Already Exited
				tcs.TrySetResult(-1);
			}
			catch (Exception ex)
			{
				tcs.TrySetException(ex);
			}

			return tcs.Task;

			// Just to avoid access to reference type variables from the out scope see https://docs.microsoft.com/en-us/dotnet/csharp/language-reference/compiler-messages/cs1628
			// Actually nothing bad happend since exit event can handled once even it is called multiple time concurrently;
			// so local variables are in charge to clear up properly;
			// see https://referencesource.microsoft.com/#system/services/system/diagnostics/Process.cs,2029 for more info about the handler execution
			void Exited(object sender, EventArgs args)
			{
				// the event was handled, so stop listen the cancellation
				registration[0].Dispose();
				processInstance.Exited -= Exited;

				try
				{
					tcs.TrySetResult(processInstance.ExitCode);
				}
				catch (Exception ex)
				{
					tcs.TrySetException(ex);
				}
			}
		}
	}
}
