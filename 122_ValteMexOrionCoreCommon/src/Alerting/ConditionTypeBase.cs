/*
 * Base class for alert condition types. Subclasses supply the identity, the entity provider and
 * the evaluator. Initialize pulls a SWIS proxy creator, a schema provider and, when available, an
 * enum field value extractor from the service provider, then calls the AfterInitialize hook. The
 * Swis and SchemaProvider getters throw until Initialize has stored non-null services. By default,
 * Validate reports valid and the summary is the condition's ToString.
 */
using System;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Core.Models.Alerting;
using ValteMex.Orion.NetObjects;

namespace ValteMex.Orion.Core.Common.Alerting
{
	public abstract class ConditionTypeBase : IConditionType
	{
		/// <summary>
		/// The log is created only on first access of the Log property.
		/// </summary>
		private readonly Lazy<Log> logLazy = new Lazy<Log>(() => new Log());
		private SwisSchemaProvider provider;
		private IInformationServiceProxyCreator swis;

		public abstract string RefID { get; }
		public abstract string DisplayName { get; }
		public abstract string ViewPath { get; }
		public abstract IEntityProvider EntityProvider { get; }
		public abstract Type AlertConditionType { get; }

		public abstract IConditionEvaluator GetConditionEvaluator(AlertCondition condition, string objectType);

		public abstract bool SupportsConditionChainType(AlertCondition condition, string objectType, ConditionChainType chainType);
		
		protected Log Log
		{
			get { return logLazy.Value; }
		}

		protected IEnumFieldValueExtractor EnumFieldValueExtractor { get; set; }

		public void Initialize(Orion.Common.IServiceProvider serviceProvider)
		{
			// Only a ServiceContainer can be asked whether a service exists. With any other
			// provider, EnumFieldValueExtractor stays unset unless a subclass assigns it.
			var container = serviceProvider as Orion.Common.ServiceContainer;
			if (container != null && container.ServiceExists<IEnumFieldValueExtractor>())
			{
				EnumFieldValueExtractor = serviceProvider.GetService<IEnumFieldValueExtractor>();
			}
			swis = serviceProvider.GetService<IInformationServiceProxyCreator>();
			provider = serviceProvider.GetService<SwisSchemaProvider>();
			// Runs after the services are stored, so overrides can already use Swis and
			// SchemaProvider.
			AfterInitialize(serviceProvider);
		}

		protected virtual void AfterInitialize(Orion.Common.IServiceProvider serviceProvider)
		{

		}

		public virtual ValidationResult Validate(AlertCondition condition, string objectType)
		{
			return ValidationResult.CreateValid();
		}

		protected SwisSchemaProvider SchemaProvider
		{
			get
			{
				// Thrown when Initialize has not run or the provider returned no schema provider.
				if(provider == null)
				{
					throw new ArgumentNullException("provider");
				}
				return provider;
			}
		}

		protected IInformationServiceProxyCreator Swis
		{
			get
			{
				if(swis == null)
				{
					throw new ArgumentNullException("swis");
				}
				return swis;
			}
		}

		public virtual string GetConditionSummaryDescription(AlertCondition condition, string objectType)
		{
			if(condition == null)
				throw new ArgumentNullException("condition");

			return condition.ToString();
		}
	}
}
