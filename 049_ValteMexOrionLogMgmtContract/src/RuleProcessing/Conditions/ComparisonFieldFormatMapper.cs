/*
 * Lists which rule comparisons are offered for each data format of a field. A static table groups
 * formats that share one comparison list. GetComparisons finds the group that contains the
 * requested format and returns its list, or logs an error and returns an empty sequence.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Logging;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions
{
    public class ComparisonFieldFormatMapper
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Keys are arrays, which compare by reference, so a format cannot be looked up directly
        /// and GetComparisons has to scan the keys. Each format must appear in at most one key, and
        /// a format listed in none gets no comparisons. DateTime and DayOfWeek share one list, as
        /// do Text and JsonObject; only IpAddress gets the subnet comparisons, and Numeric has no
        /// emptiness tests.
        /// </summary>
        private static IReadOnlyDictionary<IEnumerable<DataFormat>, IEnumerable<RuleProcessingComparison>> allComparisons = new Dictionary<IEnumerable<DataFormat>, IEnumerable<RuleProcessingComparison>>
        {
            {
                new[] {DataFormat.DateTime, DataFormat.DayOfWeek},
                new[]
                {
                    RuleProcessingComparison.IsEmpty,
                    RuleProcessingComparison.IsNotEmpty,
                    RuleProcessingComparison.IsBetween,
                    RuleProcessingComparison.IsNotBetween,
                    RuleProcessingComparison.IsEqualTo,
                    RuleProcessingComparison.IsNotEqualTo
                }
            },
            {
                new[] {DataFormat.NumericList},
                new[]
                {
                    RuleProcessingComparison.IsEqualTo,
                    RuleProcessingComparison.IsNotEqualTo
                }
            },
            {
                new[] {DataFormat.Numeric},
                new[]
                {
                    RuleProcessingComparison.IsEqualTo,
                    RuleProcessingComparison.IsBetween,
                    RuleProcessingComparison.IsGreaterThan,
                    RuleProcessingComparison.IsGreaterThanOrEqualTo,
                    RuleProcessingComparison.IsLessThan,
                    RuleProcessingComparison.IsLessThanOrEqualTo,
                    RuleProcessingComparison.IsNotBetween,
                    RuleProcessingComparison.IsNotEqualTo
                }
            },
            {
                new[] {DataFormat.IpAddress},
                new[]
                {
                    RuleProcessingComparison.IsEqualTo,
                    RuleProcessingComparison.IsNotEqualTo,
                    RuleProcessingComparison.Contains,
                    RuleProcessingComparison.DoesNotContain,
                    RuleProcessingComparison.DoesNotEndWith,
                    RuleProcessingComparison.MatchesRegex,
                    RuleProcessingComparison.DoesNotMatchRegex,
                    RuleProcessingComparison.DoesNotStartWith,
                    RuleProcessingComparison.EndsWith,
                    RuleProcessingComparison.StartsWith,
                    RuleProcessingComparison.IsBetween,
                    RuleProcessingComparison.IsInSubnet,
                    RuleProcessingComparison.IsInSubnetNetMask,
                    RuleProcessingComparison.IsNotBetween,
                    RuleProcessingComparison.IsNotInSubnet,
                    RuleProcessingComparison.IsNotInSubnetNetMask
                }
            },
            {
                new[] {DataFormat.Text, DataFormat.JsonObject},
                new[]
                {
                    RuleProcessingComparison.IsEqualTo,
                    RuleProcessingComparison.Contains,
                    RuleProcessingComparison.DoesNotContain,
                    RuleProcessingComparison.DoesNotEndWith,
                    RuleProcessingComparison.DoesNotMatchRegex,
                    RuleProcessingComparison.DoesNotStartWith,
                    RuleProcessingComparison.EndsWith,
                    RuleProcessingComparison.IsNotEqualTo,
                    RuleProcessingComparison.MatchesRegex,
                    RuleProcessingComparison.StartsWith,
                    RuleProcessingComparison.IsEmpty,
                    RuleProcessingComparison.IsNotEmpty
                }
            },
        };

        /// <summary>
        /// Returns the stored array itself, in the order listed in the table.
        /// </summary>
        public IEnumerable<RuleProcessingComparison> GetComparisons(DataFormat dataFormat)
        {
            try
            {
                // Single throws InvalidOperationException when no group, or more than one group,
                // contains the format, and the catch below turns either case into an empty result;
                // for example, DayOfWeek matches the {DateTime, DayOfWeek} key and yields its six
                // comparisons.
                var dataFormats = allComparisons.Keys.Single(k => k.Contains(dataFormat));
                // Succeeds because dataFormats is the very key instance taken from the table.
                if (allComparisons.TryGetValue(dataFormats, out var comparisons))
                {
                    return comparisons;
                }
            }
            catch (System.Exception ex)
            {
                // Logged on every call for such a format; the exception does not reach the caller.
                Log.Error($"Undefined Data Format {dataFormat}", ex);
            }

            return Enumerable.Empty<RuleProcessingComparison>();
        }
    }
}
