using System;
using ValteMex.Orion.Core.Models.Alerting;

namespace ValteMex.Orion.Core.Common.Alerting
{
	/// <summary>
	/// A kind of alert condition: its evaluator, its entities and its checks, as ConditionTypeBase
	/// carries them out.
	/// </summary>
	public interface IConditionType
	{
		string RefID { get; }
		string DisplayName { get; }
		string ViewPath { get; }
		IEntityProvider EntityProvider { get; }
		Type AlertConditionType { get; }

		void Initialize(Orion.Common.IServiceProvider serviceProvider);

		IConditionEvaluator GetConditionEvaluator(AlertCondition condition, string objectType);

		bool SupportsConditionChainType(AlertCondition condition, string objectType, ConditionChainType chainType);

		ValidationResult Validate(AlertCondition condition, string objectType);

		string GetConditionSummaryDescription(AlertCondition condition, string objectType);
	}

	/// <summary>
	/// Supplies the entities a condition type works on.
	/// </summary>
	public interface IEntityProvider
	{
	}

	/// <summary>
	/// Evaluates one alert condition once started with its context.
	/// </summary>
	public interface IConditionEvaluator
	{
		bool IsAsync { get; }

		void Start(IConditionEvaluatorContext context);
	}

	/// <summary>
	/// What a condition evaluator is started with.
	/// </summary>
	public interface IConditionEvaluatorContext
	{
	}
}
