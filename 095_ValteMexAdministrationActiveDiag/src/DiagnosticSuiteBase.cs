/*
 * Base for diagnostic suites: a caller passes the install chain to Initialize, then Run hands it
 * to the delegate from GetAction and stores the returned issues, which GetIssues reads back. Until
 * Run has stored a result, GetIssues returns the shared empty array instead of null.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
	public abstract class DiagnosticSuiteBase : IDiagnosticSuite
	{
		public abstract string DisplayName { get; }
		public abstract bool IsMandatory { get; }

		public abstract ExecutionScenario ExecutionScenario { get; }

		protected static readonly ICustomerIssue[] EmptyResult = new ICustomerIssue[0];

		private IEnumerable<ICustomerIssue> issues;
		private InstallChainModel installChain;

		public void Initialize(InstallChainModel chain)
		{
			Require.NotNull(chain, nameof(chain));
			this.installChain = chain;
		}

		public IEnumerable<ICustomerIssue> GetIssues()
		{
			return issues ?? EmptyResult;
		}

		public void Run()
		{
			// Run called before Initialize passes a null chain to the action.
			issues = GetAction().Invoke(installChain);
		}

		protected abstract Func<InstallChainModel, ICustomerIssue[]> GetAction();
	}
}
