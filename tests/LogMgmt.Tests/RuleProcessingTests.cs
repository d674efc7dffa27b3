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
        public void MessageServesTheFieldValuesAConditionNames()
        {
            var message = new LogEntryOrchestratorData(LogSourceType.Syslog) { Message = "Link down on Gi0/1" };
            message.SetFieldValue("AdditionalInfo.ObjectId", "Gi0/1", DataFormat.JsonObject);
            Assert.Equal("{\"ObjectId\":\"Gi0/1\"}", message.GetFieldValue("AdditionalInfo").TextValue);
            message.SetFieldValue("Description", new FieldValue(new[] { "link", "down" }), DataFormat.JsonArray);

            Assert.Equal("Link down on Gi0/1", message.GetFieldValue("Message").TextValue);
            Assert.Equal("Syslog", message.GetFieldValue("SourceType").TextValue);
            Assert.Equal("Gi0/1", message.GetFieldValue("AdditionalInfo.ObjectId").TextValue);
            Assert.Equal("down", message.GetFieldValue("Description[1]").TextValue);
            Assert.Null(message.GetFieldValue("Description[2]").TextValue);
            Assert.Equal("[\"link\",\"down\"]", message.GetFieldValue("Description").TextValue);

            // A sub field changed in place shows in the whole field's text as well.
            message.SetFieldValue("AdditionalInfo.ObjectId", "Gi0/2", DataFormat.JsonObject);
            message.SetFieldValue("Description[1]", "up", DataFormat.JsonArray);
            Assert.Equal("{\"ObjectId\":\"Gi0/2\"}", message.GetFieldValue("AdditionalInfo").TextValue);
            Assert.Equal("[\"link\",\"up\"]", message.GetFieldValue("Description").TextValue);

            Assert.Throws<MissingFieldException>(() => message.SetFieldValue("Tags[0]", "x", DataFormat.JsonArray));
            Assert.Throws<InvalidOperationException>(() => message.SetFieldValue("SourceType", "Traps"));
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
