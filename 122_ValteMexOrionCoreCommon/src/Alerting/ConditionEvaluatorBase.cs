using System;
using ValteMex.InformationService.Contract2.Impersonation;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Alerting;

namespace ValteMex.Orion.Core.Common.Alerting
{
	/// <summary>
	/// Base for condition evaluators. Evaluation is synchronous unless IsAsync is overridden.
	/// </summary>
	public abstract class ConditionEvaluatorBase : IConditionEvaluator, IDisposable
	{
		/// <summary>
		/// Starts alert condition evaluation
		/// </summary>
		/// <param name="context">Provides all contextual information as well as services and methods useful to performing evaluation</param>
		public abstract void Start(IConditionEvaluatorContext context);

		/// <summary>
		/// Flag indicating whether or not the evaluator will complete the requested evaluation asynchronously (and then return results via the context)
		/// </summary>
		public virtual bool IsAsync
		{
			get { return false; }
		}

		protected virtual ImpersonationContext GetImpersonationContext(ConditionEvaluationContext evaluationContext)
		{
			// No owner means no impersonation; callers must handle a null context.
			if(evaluationContext == null || string.IsNullOrWhiteSpace(evaluationContext.AlertOwner))
				return null;

			return new ImpersonationContext(evaluationContext.AlertOwner);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Explicit implementation, so Dispose is reachable only through IDisposable; subclasses
		/// release resources by overriding Dispose(bool).
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
