/*
 * Reads every row of the Orion.LicenseSaturation entity over an information service system
 * connection, turns each row into a per-element record, and folds the records into one diagnostic
 * result. Evaluate fetches first and then diagnoses, and it replaces the stored list on each call,
 * so the diagnosis always sees the latest query. An element is an error when it has no licenses
 * available, and a warning when its saturation is 95 or more without being an error. Any error
 * makes the result Failure, otherwise any warning makes it Warning, otherwise it is Success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Licensing
{
	internal class LicenseSaturationEvaluator
	{
		/// <summary>
		/// Holds the rows from the most recent Evaluate call; DiagnoseElementLicenseSaturation
		/// reads it and never queries by itself.
		/// </summary>
		private List<ElementLicenseSaturation> elementLicenseSaturations = new List<ElementLicenseSaturation>();

		public DiagnosticResult Evaluate()
		{
			elementLicenseSaturations = GetElementsLicenseSaturation();
			return DiagnoseElementLicenseSaturation();
		}

		private static string GetLicenseErrors(List<ElementLicenseSaturation> elements)
		{
			IEnumerable<string> values = from e in elements
				where e.IsError
				select string.Format(Resources.LIBCODE_JV_4, e.Name);
			// This method is only called when at least one error exists, so it has no empty check;
			// its text always ends with a newline so the warnings or usage text that follow start
			// on a fresh line.
			return string.Join(Environment.NewLine, values) + Environment.NewLine;
		}

		private static string GetLicenseWarnings(List<ElementLicenseSaturation> elements)
		{
			IEnumerable<string> values = from e in elements
				where e.IsWarning
				select string.Format(Resources.LIBCODE_JV_3, e.Name);
			// Returning an empty string here keeps the Failure text from getting a stray blank
			// line when there are errors but no warnings.
			if (!values.Any())
			{
				return string.Empty;
			}
			return string.Join(Environment.NewLine, values) + Environment.NewLine;
		}

		private DiagnosticResult DiagnoseElementLicenseSaturation()
		{
			// Sorting on a bool in descending order puts true first, so errors come before
			// warnings and healthy elements come last; the sort is stable, so each group keeps the
			// order of the query.
			List<ElementLicenseSaturation> elements = elementLicenseSaturations.OrderByDescending((ElementLicenseSaturation e) => e.IsError).ThenByDescending((ElementLicenseSaturation e) => e.IsWarning).ToList();
			// Each GetDetails string also starts with a newline, so joining them with a newline
			// leaves a blank line between elements in the usage block.
			string usage = Environment.NewLine + string.Join(Environment.NewLine, from e in elements
				select e.GetDetails());
			DiagnosticResult diagnosticResult = new DiagnosticResult
			{
				Explanation = string.Format(Resources.LIBCODE_JV_2, ElementLicenseSaturation.MinimalAvailabilityLimit) + usage,
				CurrentStatus = DiagnosticStatus.Success
			};
			// In the Failure and Warning branches the explanation is replaced entirely, so the
			// availability header built above only appears when every element is healthy.
			if (elements.Any((ElementLicenseSaturation e) => e.IsError))
			{
				diagnosticResult.CurrentStatus = DiagnosticStatus.Failure;
				diagnosticResult.Explanation = GetLicenseErrors(elements) + GetLicenseWarnings(elements) + usage;
			}
			else if (elements.Any((ElementLicenseSaturation e) => e.IsWarning))
			{
				diagnosticResult.CurrentStatus = DiagnosticStatus.Warning;
				diagnosticResult.Explanation = GetLicenseWarnings(elements) + usage;
			}
			return diagnosticResult;
		}

		private List<ElementLicenseSaturation> GetElementsLicenseSaturation()
		{
            List<ElementLicenseSaturation> list = new List<ElementLicenseSaturation>();

			// Both the command and the reader are disposed after the loop, so every row is copied
			// into the list before this method returns.
			using (InformationServiceCommand informationServiceCommand = new InformationServiceCommand("SELECT ElementType, ElementCount, MaxCount, AvailableCount, Saturation FROM Orion.LicenseSaturation", InformationServiceConnectionProvider.CreateSystemConnectionV3()))
			{
				using (InformationServiceDataReader informationServiceDataReader = informationServiceCommand.ExecuteReader())
				{
					while (informationServiceDataReader.Read())
					{
						list.Add(new ElementLicenseSaturation
						{
							Name = informationServiceDataReader["ElementType"].ToString(),
							ElementCount = Convert.ToInt32(informationServiceDataReader["ElementCount"]),
							MaxCount = Convert.ToInt32(informationServiceDataReader["MaxCount"]),
							AvailableCount = Convert.ToInt32(informationServiceDataReader["AvailableCount"]),
							Saturation = Convert.ToInt32(informationServiceDataReader["Saturation"])
						});
					}
				}
			}
			return list;
		}

		private class ElementLicenseSaturation
		{
			private const int SaturationWarningLimit = 95;

			/// <summary>
			/// This value only feeds the Success explanation text; IsError and IsWarning do not use
			/// it.
			/// </summary>
			public static int MinimalAvailabilityLimit { get; } = 5;


			public string Name { get; set; }

			public int ElementCount { get; set; }

			public int MaxCount { get; set; }

			public int AvailableCount { get; set; }

			public int Saturation { get; set; }

			/// <summary>
			/// For example, AvailableCount 0 is an error even when Saturation reads 50, and
			/// AvailableCount 1 is never an error.
			/// </summary>
			public bool IsError => AvailableCount == 0;

			/// <summary>
			/// Excluding errors keeps each element in only one category: Saturation 97 with
			/// AvailableCount 3 is a warning, while Saturation 100 with AvailableCount 0 is only an
			/// error.
			/// </summary>
			public bool IsWarning => Saturation >= SaturationWarningLimit && !IsError;

			public string GetDetails()
			{
				return Environment.NewLine + string.Format(Resources.LIBCODE_JV_5, Name, MaxCount, ElementCount, AvailableCount);
			}
		}
	}
}
