/*
 * Operator names whose display text comes from the ReportingOperatorType resource through
 * LocalizedByResource. The underlying values are implicit and numbered in declaration order, so
 * reordering or inserting members changes them.
 */
using ValteMex.Internationalization;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Core.Reporting
{
	[LocalizedByResource(typeof(Resources), "ReportingOperatorType")]
	internal enum OperatorTypeName
	{
		And,
		Or,
		None,
		NotAll,
		Not,
		Is,
		IsNot,
		Greater,
		GreaterOrEqual,
		Less,
		LessOrEqual,
		Contains,
		NotContains,
		StartWith,
		NotStartWith,
		EndWith,
		NotEndWith,
		IsEmpty,
		IsNotEmpty,
		DayOfWeekIs,
		TimeOfDayIsAfter,
		TimeOfDayIsBefore,
		In,
		NotIn
	}
}
