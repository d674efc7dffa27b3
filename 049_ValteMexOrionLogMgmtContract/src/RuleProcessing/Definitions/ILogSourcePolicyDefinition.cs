/*
 * Policy with ID, name, dependent module names and its rule list.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Definitions
{
	public interface ILogSourcePolicyDefinition
	{
		Guid PolicyId { get; }

		string Name { get; }

		IList<string> DependentModules { get; }

		IList<ILogRule> Rules { get; }
	}
}
