/*
 * Full log source definition: custom-rules policy ID, level names, built-in policies and field
 * definitions, plus the LogEntrySource inherited from ILogSourceTypeDefinition.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.LogMgmt.Contract.DAL.Definitions;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Definitions
{
	public interface ILogSourceDefinition : ILogSourceTypeDefinition
	{
		Guid MyCustomRulesPolicyId { get; }

		IEnumerable<string> LogSourceLevels { get; }

		IEnumerable<ILogSourcePolicyDefinition> OutOfTheBoxPolicies { get; }

		IEnumerable<ILogSourceFieldDefinition> LogSourceFields { get; }
	}
}
