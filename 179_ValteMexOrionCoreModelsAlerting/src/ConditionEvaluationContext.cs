/*
 * Holds the settings for one condition evaluation: an alert owner, two flags about triggered
 * objects, and an optional provider that supplies triggered object URIs. The four-argument
 * constructor requires the provider whenever either flag is set, and GetTriggeredObjects asks the
 * provider on each call or returns an empty array without one.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Models.Alerting
{
	public class ConditionEvaluationContext
	{
		private readonly ITriggeredObjectsProvider _triggeredObjectsProvider = null;

		/// <summary>
		/// Evaluater skip declaration when there are no triggered objects.
		/// </summary>
		public bool SkipEvaluationWhenNoTriggeredObjects { get; set; }

		public bool LimitByTriggeredObjects { get; private set; }

		public string AlertOwner { get; private set; }

		public ConditionEvaluationContext()
			: this(null)
		{
		}

		public ConditionEvaluationContext(string alertOwner)
		{
			SkipEvaluationWhenNoTriggeredObjects = false;
			LimitByTriggeredObjects = false;
			_triggeredObjectsProvider = null;
			AlertOwner = alertOwner;
		}

		public ConditionEvaluationContext(string alertOwner, bool skipEvaluationWhenNoTriggeredObjects, bool limitByTriggeredObjects, ITriggeredObjectsProvider triggeredObjectsProvider)
		{
			// For example (owner, true, false, null) or (owner, false, true, null) throws
			// InvalidOperationException, while (owner, false, false, null) is accepted.
			if ((skipEvaluationWhenNoTriggeredObjects || limitByTriggeredObjects) && triggeredObjectsProvider == null)
			{
				throw new InvalidOperationException("triggeredObjectsProvider is required");
			}
			AlertOwner = alertOwner;
			SkipEvaluationWhenNoTriggeredObjects = skipEvaluationWhenNoTriggeredObjects;
			LimitByTriggeredObjects = limitByTriggeredObjects;
			_triggeredObjectsProvider = triggeredObjectsProvider;
		}

		/// <summary>
		/// Get list of triggered object's Uris
		/// </summary>
		/// <returns>List of uris of triggered objects</returns>
		public ICollection<string> GetTriggeredObjects()
		{
			if (_triggeredObjectsProvider != null)
			{
				return _triggeredObjectsProvider.GetTriggeredObjects();
			}
			// Without a provider the result is a new empty array rather than null.
			return new string[0];
		}
	}
}
