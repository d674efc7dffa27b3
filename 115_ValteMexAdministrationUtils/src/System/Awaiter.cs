/*
 * Blocks the calling thread either for a fixed span or in a loop that calls a predicate, logs its
 * result and sleeps after each true, stopping on the first false or after maxTries calls.
 */
using System;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils.System
{
	public class Awaiter : IAwaiter
	{
		private readonly ILogger log;

		public Awaiter(Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			log = loggerFactory(this.GetType());
		}

		public void Await(TimeSpan timespan)
		{
			Task.Delay(timespan).Wait();
		}

		public void AwaitIfTrueAndRetry(Func<bool> func, TimeSpan delay, int maxTries)
		{
			// A maxTries of zero or less never calls func, and a true on the last try still incurs
			// one final delay before returning.
			for (int attempt = 1; attempt <= maxTries; attempt++)
			{
				if (!func())
				{
					log.Debug($"Attempt {attempt}: {func.Method.Name} returned 'false'." +
						"Finish execution.");
					return;
				}
				
				log.Debug($"Attempt {attempt}: '{func.Method.Name}' returned 'true'." +
					$"Make a {delay.TotalSeconds} delay");
				
				Task.Delay(delay).Wait();
			}
		}
	}
}
