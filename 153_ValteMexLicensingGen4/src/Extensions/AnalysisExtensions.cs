/*
 * Reduces diagnostic results to a single TestRunResult, or looks up one task's result by id, from
 * a dictionary or from a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Extensions
{
	internal static class AnalysisExtensions
	{
		public static TestRunResult Summarize(this IEnumerable<IDiagnosticResult> results)
		{
			// The highest enum value wins; a null or empty sequence makes Max yield null, which
			// falls back to NotExecuted.
			return (TestRunResult?)results?.Max(x => (int?)x.Result) ?? TestRunResult.NotExecuted;
		}

		public static TestRunResult? GetResult(this Dictionary<string, IDiagnosticResult> results, string id) {
			IDiagnosticResult item = null;
			if (results?.TryGetValue(id, out item) != true)
				return null;
			return item.Result;
		}

		public static TestRunResult? GetResult(this List<IDiagnosticResult> results, string id) {
            return results?.FirstOrDefault(x => string.Equals(id, x.Task.Id, StringComparison.OrdinalIgnoreCase))?.Result;
        }
	}
}
