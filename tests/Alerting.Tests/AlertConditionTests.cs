using System;
using System.Linq;
using ValteMex.Orion.Core.Models.Alerting;
using Xunit;

namespace Alerting.Tests
{
    public class AlertConditionTests
    {
        [Fact]
        public void ConditionChainSurvivesStoringAsXml()
        {
            var chain = new[]
            {
                new AlertConditionShelve { ConditionTypeID = "Core.Dynamic", ObjectType = "Orion.Nodes", Configuration = "<expr/>" },
                new AlertConditionShelve
                {
                    ConditionTypeID = "Core.Dynamic", ObjectType = "Orion.Volumes",
                    ConjunctionOperator = ConditionConjunctionOperator.AndThen,
                    AndThenTimeInterval = TimeSpan.FromMinutes(5), NetObjectsMinCountThreshold = 2,
                    SustainTime = TimeSpan.FromSeconds(30), ChainType = ConditionChainType.OppositeChain
                }
            };

            var xml = AlertConditionShelve.ToXmlStringEnumerable(chain);
            var back = AlertConditionShelve.FromXmlStringEnumerable(xml).ToList();

            Assert.Equal(2, back.Count);
            Assert.Equal("<expr/>", back[0].Configuration);
            Assert.Equal(ConditionConjunctionOperator.AndThen, back[1].ConjunctionOperator);
            Assert.Equal(TimeSpan.FromMinutes(5), back[1].AndThenTimeInterval);
            Assert.Equal(2, back[1].NetObjectsMinCountThreshold);
            Assert.Equal(ConditionChainType.OppositeChain, back[1].ChainType);
            Assert.Null(AlertConditionShelve.FromXmlStringEnumerable(""));
        }

        [Fact]
        public void LimitingByTriggeredObjectsNeedsAProvider()
        {
            Assert.Throws<InvalidOperationException>(() => new ConditionEvaluationContext("owner", false, true, null));
        }
    }
}
