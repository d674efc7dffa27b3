using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ValteMex.Collector.Contract;
using ValteMex.Logging;
using ValteMex.Orion.Collector.Plugins.Enums;
using ValteMex.Orion.Collector.Plugins.Pollers;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
	/// <summary>
	/// Base pipeline stage that decodes a job's property bag and hands each acceptable result to
	/// the preprocessor registered for its result type.
	/// </summary>
	public abstract class PollersResultPreProcessingStage : IDataProcessingStage
	{
		private static readonly Log log = new Log("DataPreProcessing");

		/// <summary>
		/// Stage can override this set to add results accepted for processing
		/// It has OR semantics - result is processed when any of these values match result outcome
		/// Example value - new List&lt; ResultState &gt; { ResultState.Success, ResultState.Warning }"
		/// </summary>
		protected IEnumerable<ResultState> PollResultsToProcess { get; set; }

		protected abstract void LoadRequiredAssemblies();

		public PollersResultPreProcessingStage()
		{
			//we cannot return null, we would get AV in c++ land if IEnumerable.GetEnumerator() returns null
			PollResultsToProcess = new List<ResultState>(GetResultOutcomesValidForProcessing());
		}

		protected virtual SerializationMethod SerializationMethod
		{
			get { return SerializationMethod.Xml; }
		}

		/// <summary>
		/// Data processing method
		/// </summary>
		/// <param name="bag">PropertyBag</param>
		/// <param name="context">Processing context</param>
		/// <returns>true if property bag should be further processed, false to be dropped</returns>
		public bool Process(PropertyBag bag, IDataProcessingContext context)
		{
			if (bag == null)
			{
				throw new ArgumentNullException("bag");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// Runs before any deserialization so the result types the known-type scan needs are
			// loaded.
			LoadRequiredAssemblies();

			bool result;
			if (context.State.IsProgress)
			{
				result = ProcessJobProgress(bag, context);
			}
			else
			{
				result = ProcessJobResult(bag, context);
			}
			
			return result;
		}

		private bool ProcessJobResult(PropertyBag bag, IDataProcessingContext context)
		{
			object jobResultPure = bag.TryGet<object>("JobResultPure");

			// A finished collector job must carry a result; a missing one then means broken input
			// rather than job failure.
			if (jobResultPure == null && context.State.JobState == PollerJobState.CollectorFinished)
			{
				throw new ArgumentException("PropertyBag doesn't contains PollersJobResult");
			}

			// Any other missing result is treated as a failed job and handed to the overridable
			// failure handler.
			if (jobResultPure == null)
			{
				return ProcessFailures(bag, context);
			}

			PollersJobResult pollersJobResult;
			// The payload is expected to be a byte array; any other type throws on this cast.
			using (var stream = new MemoryStream((byte[]) jobResultPure))
			{
				if (SerializationMethod == SerializationMethod.Json)
				{
					try
					{
						pollersJobResult = PollersJobResult.FromJson(stream);
					}
					catch (JsonReaderException) //we still recieve some xml results
					{
						log.WarnFormat("Unexpected result format for '{0}', trying xml...", context.State);
						stream.Position = 0;
						pollersJobResult = PollersJobResult.FromXmlString(stream);
					}
				}
				else
				{
					pollersJobResult = PollersJobResult.FromXmlString(stream);
				}
			}

			// Each check below skips only the current result, so one bad entry never stops the
			// rest of the batch.
			foreach (PollerResultWrapper result in pollersJobResult.Results)
			{
				if (!IsResultValidForProcessing(result))
				{
                    log.Error(ComposeSkippingLogMessage("Result rejected by plugin", result));
					continue;
				}

				if (result.PollerAssignment == null)
				{
                    log.Error(ComposeSkippingLogMessage("PollerAssignment is null", result));
					continue;
				}

				if (result.PollerResult == null)
				{
                    log.Error(ComposeSkippingLogMessage("PollerResult is null", result));
					continue;
				}

				if (String.IsNullOrEmpty(result.ResultType))
				{
                    log.Error(ComposeSkippingLogMessage("ResultType is null", result));
					continue;
				}

				// Results for entities not in the job state are dropped, so data is only stored
				// for objects the job still covers.
				if (!context.State.Entities.Contains(result.PollerAssignment.ComposeNetObjectIdentifier()))
				{
					if (log.IsWarnEnabled)
					{
                        log.Warn(ComposeSkippingLogMessage("Missing entity", result));	
					}
					
					continue;
				}

				LogPollerResultOnError(result);

				// A preprocessor failure is logged per result and not rethrown, so later results
				// are still processed.
				try
				{
					var preprocessor = PollerResultPreProcessorFactory.GetInstance().CreatePreprocessor(result.ResultType);
					preprocessor.Process(result.PollerAssignment, bag, context, result.PollerResult);
				}
				catch (Exception ex)
				{
					log.Error(String.Format("Unhandled exception in data processing: {0}.", result), ex);
				}
			}

			// Returns true even when every result was skipped, so the bag continues down the
			// pipeline.
			return true;
		}

		private bool ProcessJobProgress(PropertyBag bag, IDataProcessingContext context)
		{
			String data = bag.TryGet<string>("JobProgress");
			
			// Progress is always XML here, whatever SerializationMethod says.
			if (!String.IsNullOrEmpty(data))
			{
				PollersJobProgress jobProgress = PollersJobProgress.FromXmlString(data);
								
				// An empty progress type cannot select a preprocessor and is treated as a failed
				// job.
				if (!String.IsNullOrEmpty(jobProgress.PollerProgressType))
				{
					try
					{
						var preprocessor = PollerResultPreProcessorFactory.GetInstance().CreatePreprocessor(jobProgress.PollerProgressType);
						preprocessor.Process(jobProgress.PollerAssignment, bag, context, jobProgress.PollerProgress);				
					}
					catch (Exception ex)
					{
						log.Error(String.Format("Unhandled exception in data processing: {0}.", jobProgress), ex);
					}
				}
				else
				{
					return ProcessProgressFailures(bag, context);
				}

			}
			else
			{
				throw new ArgumentException("PropertyBag doesn't contains PollersJobProgress");
			}

			return true;
		}

		#region virtual methods

		/// <summary>
		/// Returns result outcomes which are accepted for processing
		/// </summary>
		protected virtual IEnumerable<ResultState> GetResultOutcomesValidForProcessing()
		{
			return new[]
			{
				ResultState.Success
			};
		}

		/// <summary>
		/// Method to override in order to do final result transformation or validation before result is given for data processing
		/// </summary>
		/// <param name="result">Original result</param>
		/// <returns>Transformed result or null to skip this result</returns>
		protected virtual Boolean IsResultValidForProcessing(PollerResultWrapper result)
		{
			// With the default constructor this set is never null; the Success-only fallback
			// covers a derived class that assigns null.
			if (PollResultsToProcess != null)
			{
				return PollResultsToProcess.Contains(result.Outcome);
			}

			// just for safety
			if (result.Outcome == ResultState.Success)
				return true;

			return false;
		}

		/// <summary>
		/// This method is called when job fails
		/// </summary>
		/// <param name="bag">PropertyBag</param>
		/// <param name="context">Processing context</param>
		/// <returns>true if property bag should be further processed, false to be dropped</returns>
		protected virtual Boolean ProcessFailures(PropertyBag bag, IDataProcessingContext context)
		{
			if (log.IsErrorEnabled)
			{
				log.ErrorFormat("Skipping result processing, because job failed, {0}", context.State.ToString());	
			}
			
			return false;
		}

		protected virtual Boolean ProcessProgressFailures(PropertyBag bag, IDataProcessingContext context)
		{
			if (log.IsErrorEnabled)
			{
				log.ErrorFormat("Skipping progress processing, because job failed, {0}", context.State.ToString());	
			}
			
			return false;
		}

		#endregion

		#region helpers

		private String ComposeSkippingLogMessage(String message, PollerResultWrapper result)
		{
		    return String.Format("Skipping result processing: {0}: {1}", message, result);
		}
		
		/// <summary>
		/// Listed codes are still logged, but at debug level only; every other code is logged as an
		/// error.
		/// </summary>
		private Boolean LogResultErrorAsError(UInt32 errorCode)
		{
			switch (errorCode)
			{
				case 0u:
				case 31040u:
				case 2147549185u:
				case 2147944122u:
					return false;
			}

			return true;
		}

		#endregion

		private void LogPollerResultOnError(PollerResultWrapper result)
		{
			// A result without an Error object is never logged as an error.
			Boolean errorResult = (result.PollerResult.Error != null) && LogResultErrorAsError(result.PollerResult.Error.ErrorCode);

			if (errorResult || log.IsDebugEnabled)
			{
				if (errorResult)
				{
					log.Error(String.Format("Processing result: {0}", result));	
				}
				else 
				{
					log.Debug(String.Format("Processing result: {0}", result));
				}
			}
		}
	}
}
