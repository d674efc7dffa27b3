using System;
using System.Linq;
using ValteMex.Orion.LogMgmt.Contract.Models;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields;
using Xunit;

namespace LogMgmt.Tests
{
    // The rule engine that runs rules on incoming messages is not in the tree; these tests take the
    // steps of the rule model that it rests on: the message's field values, the comparisons a
    // condition on a field may use, the condition tree and the trigger window.
    public class RuleProcessingTests
    {
        [Fact]
        public void RuleOnAMessageTakesTheComparisonsAndValuesOfItsFields()
        {
            var mapper = new ComparisonFieldFormatMapper();

            // A syslog severity field offers its values by name; the condition compares numbers.
            var severities = new FieldValueSource(new[] { "Emergency", "Alert", "Critical" }, new[] { 0, 1, 2 });
            Assert.Equal(2.0, severities.Values.Single(v => v.Name == "Critical").Value.NumericValue);
            Assert.Contains(RuleProcessingComparison.IsLessThanOrEqualTo, mapper.GetComparisons(DataFormat.Numeric));
            Assert.DoesNotContain(RuleProcessingComparison.MatchesRegex, mapper.GetComparisons(DataFormat.Numeric));

            // The source address may be matched by subnet, the message text by regex, not by subnet.
            Assert.Contains(RuleProcessingComparison.IsInSubnet, mapper.GetComparisons(DataFormat.IpAddress));
            Assert.Contains(RuleProcessingComparison.MatchesRegex, mapper.GetComparisons(DataFormat.Text));
            Assert.DoesNotContain(RuleProcessingComparison.IsInSubnet, mapper.GetComparisons(DataFormat.Text));

            var rule = ConditionBlockBuilder.And(ConditionBlockBuilder.Not(new ConditionBlock()), new ConditionBlock());
            Assert.Equal(BlockOperator.And, rule.Operator);
            Assert.Equal(BlockOperator.Not, ((ConditionBlock)rule.Conditions[0]).Operator);
            Assert.Single(((ConditionBlock)rule.Conditions[0]).Conditions);

            var threshold = new RuleTriggerThreshold { MessageCount = 5 };
            threshold.TimeWindow.Value = 2;
            threshold.TimeWindow.Unit = "Minutes";
            Assert.Equal(TimeSpan.FromMinutes(2), threshold.TimeWindow.Interval);
        }

        [Fact]
        public void DayOfWeekSharesTheDateComparisonsAndAFormatInNoKeyHasNone()
        {
            var mapper = new ComparisonFieldFormatMapper();

            Assert.Equal(mapper.GetComparisons(DataFormat.DateTime), mapper.GetComparisons(DataFormat.DayOfWeek));
            Assert.Empty(mapper.GetComparisons(DataFormat.Color));
        }

        [Fact]
        public void AnUnknownTimeUnitIsRefused()
        {
            var window = new TimeInterval { Value = 3 };

            Assert.Throws<NotSupportedException>(() => window.Unit = "days");
            Assert.Equal(TimeSpan.FromSeconds(3), window.Interval);
        }

        [Fact]
        public void NumericFieldValuesReadBackWhateverTheCulture()
        {
            var previous = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, FieldValue.ToFieldValueList(new[] { 1.5 }).Single().NumericValue);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
