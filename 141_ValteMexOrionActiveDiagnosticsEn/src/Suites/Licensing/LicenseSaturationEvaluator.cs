/*
 * Classifies license usage for each element type read from Orion.LicenseSaturation over SWIS and
 * builds one DiagnosticResult. Evaluate is the entry point: it loads the rows into the
 * elementLicenseSaturations field, and DiagnoseElementLicenseSaturation then reads that field, so
 * running the diagnosis alone would see an empty list. An element with no available licenses is an
 * error, one at 95 percent saturation or more is a warning, and the worst class sets the status.
 */
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Licensing
{
	class LicenseSaturationEvaluator
	{
		private class ElementLicenseSaturation
		{
			private const int SaturationWarningLimit = 95;
			/// <summary>
			/// Used only as the format argument of the Ok explanation; it plays no part in
			/// classification.
			/// </summary>
			public static int MinimalAvailabilityLimit => 5;

			/// <summary>
			/// IsWarning excludes errors, so an element never appears in both the error and the
			/// warning lines.
			/// </summary>
			public bool IsError => AvailableCount == 0;
			public bool IsWarning => Saturation >= SaturationWarningLimit && !IsError;

			public string Name { get; set; }
			public int ElementCount { get; set; }
			public int MaxCount { get; set; }
			public int AvailableCount { get; set; }
			public int Saturation { get; set; }

			public string GetDetails()
			{
				return Environment.NewLine +
					string.Format(Resources.LIBCODE_JV_5, this.Name, this.MaxCount, this.ElementCount, this.AvailableCount);
			}
		}

		public DiagnosticResult Evaluate()
		{
			elementLicenseSaturations = GetElementsLicenseSaturation();
			return DiagnoseElementLicenseSaturation();
		}

		/// <summary>
		/// Each call to Evaluate replaces this list.
		/// </summary>
		private List<ElementLicenseSaturation> elementLicenseSaturations = new List<ElementLicenseSaturation>();

		private static string GetLicenseErrors(List<ElementLicenseSaturation> elements)
		{
			// Called only when at least one error exists; the trailing newline separates the error
			// lines from the warning lines that follow.
			return string.Join(Environment.NewLine, elements.Where(e => e.IsError)
				.Select(e => string.Format(Resources.LIBCODE_JV_4, e.Name))) + Environment.NewLine;
		}

		private static string GetLicenseWarnings(List<ElementLicenseSaturation> elements)
		{
			var warningString = string.Join(Environment.NewLine, elements.Where(e => e.IsWarning)
				.Select(e => string.Format(Resources.LIBCODE_JV_3, e.Name)));

			// Returns an empty string when there are no warnings, so no blank line is added before
			// the details.
			return warningString.Any() ? warningString + Environment.NewLine : string.Empty;
		}

		private DiagnosticResult DiagnoseElementLicenseSaturation()
		{
			// Descending order on booleans puts true first: errors, then warnings, then the rest,
			// and each group keeps its read order. Example: A with 0 available, B at 97 percent
			// with 3 available and C at 40 percent sort as A, B, C.
			var sortedElements = elementLicenseSaturations.OrderByDescending(e => e.IsError).ThenByDescending(e => e.IsWarning).ToList();

			var details = Environment.NewLine + string.Join(Environment.NewLine, sortedElements.Select(e => e.GetDetails()));

			var result = new DiagnosticResult
			{
				Explanation = string.Format(Resources.LIBCODE_JV_2, ElementLicenseSaturation.MinimalAvailabilityLimit) + details,
				CurrentStatus = DiagnosticStatus.Ok
			};

			// Continuing the example, the status becomes Error and the explanation is A's error
			// line, then B's warning line, then the detail lines for A, B and C.
			if (sortedElements.Any(e => e.IsError))
			{
				result.CurrentStatus = DiagnosticStatus.Error;
				result.Explanation = GetLicenseErrors(sortedElements) + GetLicenseWarnings(sortedElements) + details;
			}
			else if (sortedElements.Any(e => e.IsWarning))
			{
				result.CurrentStatus = DiagnosticStatus.Warning;
				result.Explanation = GetLicenseWarnings(sortedElements) + details;
			}

			return result;
		}

		private List<ElementLicenseSaturation> GetElementsLicenseSaturation()
		{
			var elements = new List<ElementLicenseSaturation>();

			using (var cmd = new InformationServiceCommand("SELECT ElementType, ElementCount, MaxCount, AvailableCount, Saturation FROM Orion.LicenseSaturation",
				InformationServiceConnectionProvider.CreateSystemConnectionV3()))
			using (var reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					elements.Add(new ElementLicenseSaturation
					{
						Name = reader["ElementType"].ToString(),
						ElementCount = Convert.ToInt32(reader["ElementCount"]),
						MaxCount = Convert.ToInt32(reader["MaxCount"]),
						AvailableCount = Convert.ToInt32(reader["AvailableCount"]),
						Saturation = Convert.ToInt32(reader["Saturation"])
					});
				}
			}

			return elements;
		}
	}
}
