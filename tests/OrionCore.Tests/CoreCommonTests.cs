using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using Castle.DynamicProxy;
using ValteMex.Data.Query;
using ValteMex.InformationService.Addons;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Dynamic;
using ValteMex.Orion.Core.Common.ExpressionEvaluator;
using ValteMex.Orion.Core.Common.ExpressionEvaluator.Functions;
using ValteMex.Orion.Core.Common.Extensions;
using ValteMex.Orion.Core.Common.MacroParsing;
using Xunit;

namespace OrionCore.Tests
{
    public class CoreCommonTests
    {
        [Fact]
        public void MacroParserExpandsMacrosOfThePluginsItFindsAndLeavesUnknownOnes()
        {
            using (var parser = new MacroParser())
            {
                Assert.Contains(parser.AvailableMacroParserPlugins, p => p.PluginID == "Generic");
                // The entity plug-in is composed too; it resolves through SWIS once it has read the web site address from the Orion database.
                Assert.Contains(parser.AvailableMacroParserPlugins, p => p.PluginID == "SwisEntity");

                var text = parser.ParseMacros("Day: ${N=Generic;M=DayOfWeek}. ${N=Generic;M=NoSuchMacro} ${N=NoSuchPlugin;M=Caption}");

                Assert.Equal("Day: " + DateTime.Now.ToString("dddd", CultureInfo.InvariantCulture) +
                             ". ${N=Generic;M=NoSuchMacro} ${N=NoSuchPlugin;M=Caption}", text);

                // With the host's generic context the parser knows the macros' definitions, and the
                // placeholder's data formatter, found by the MEF formatter provider, renders the value.
                parser.Context.Contexts.Add(new ValteMex.Orion.Core.Models.MacroParsing.GenericContext());
                Assert.Equal(DateTime.Now.ToString("yyyy", CultureInfo.CurrentCulture), parser.ParseMacros("${N=Generic;M=DateTime;F=Year}"));
            }
        }

        /// <summary>
        /// The host's part: an engine over the math functions (or the given ones) with one variable, x = 2.
        /// </summary>
        private sealed class MathEvaluator : ExprEvaluationEngine
        {
            public MathEvaluator(IFunctionsDefinition functions = null)
            {
                VariableConvertor = name => new Variable { Name = name, Type = typeof(double), Value = 2.0 };
                Functions = functions ?? new MathFunctionsDefinition();
            }

            protected override IEnumerable<string> AllowedVariables => new[] { "x" };

            protected override IFunctionsDefinition Functions { get; }

            public double Run(string expression) => Evaluate(expression);
        }

        [Fact]
        public void ExpressionEvaluatorComputesAndReportsWhatIsWrong()
        {
            var evaluator = new MathEvaluator();

            Assert.Equal(9.0, evaluator.Run("Pow(${x}, 3) + 1"));
            Assert.Equal(2.5, evaluator.Run("(${x} + 3) / 2"));

            var malformed = Assert.Throws<InvalidInputException>(() => evaluator.Run("1 + * 2"));
            Assert.True(malformed.HasError);

            var unknown = Assert.Throws<InvalidInputException>(() => evaluator.Run("Foo(1) + ${y}"));
            Assert.Contains(unknown.Errors, e => e.Type == ExprEvalErrorType.UnknownFunction && e.InvalidText == "Foo");
            Assert.Contains(unknown.Errors, e => e.Type == ExprEvalErrorType.UnknownVariable && e.InvalidText == "y");
        }

        [Fact]
        public void ExpressionEvaluatorCallsConversionsAggregatedWithTheMathFunctions()
        {
            var evaluator = new MathEvaluator(new AggreageteFunctionsDefinition(new IFunctionsDefinition[] { new MathFunctionsDefinition(), new ConvertingFunctionsDefinition() }));

            Assert.Equal(35.6, evaluator.Run("CToF(${x})"), 10);
            Assert.Equal(4096.0, evaluator.Run("Pow(${x}, 2) * MegaToKilo(1)"));
        }

        [Fact]
        public void LambdaHelperKeepsExpressionsThatDifferOnlyInCaseApart()
        {
            Assert.True(LambdaHelper.GetLambda<string, bool>("it == \"up\"")("up"));
            Assert.False(LambdaHelper.GetLambda<string, bool>("it == \"UP\"")("up"));
        }

        private sealed class Clock : HistoricalScheduler
        {
            public bool HasPendingWork => GetNext() != null;
        }

        [Fact]
        public void BufferUntilCalmStopsItsTimersWhenUnsubscribed()
        {
            var clock = new Clock();
            var source = new Subject<int>();
            var subscription = source.BufferUntilCalm(TimeSpan.FromSeconds(1), null, TimeSpan.FromSeconds(5), clock).Subscribe(_ => { });
            source.OnNext(1);

            subscription.Dispose();

            Assert.False(clock.HasPendingWork);
        }

        /// <summary>
        /// Records the calls made on a generated interface; queries answer an empty result.
        /// </summary>
        private sealed class Recorder : IInterceptor
        {
            public readonly List<IInvocation> Calls = new List<IInvocation>();

            public void Intercept(IInvocation invocation)
            {
                Calls.Add(invocation);
                var type = invocation.Method.ReturnType;
                invocation.ReturnValue = type == typeof(IQueryResultReader)
                    ? new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IQueryResultReader>(new Recorder())
                    : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        [Fact]
        public void InProcessSwisProxyPassesTheQueryParametersOn()
        {
            var swis = new Recorder();
            var parameters = new Dictionary<string, object> { { "id", 1 } };
#pragma warning disable 618
            new InProcessInformationServiceProxy(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IInProcessInformationService>(swis))
                .Query("SELECT Caption FROM Orion.Nodes WHERE NodeID = @id", parameters);
#pragma warning restore 618

            Assert.Contains(parameters, swis.Calls.Single().Arguments);
        }
    }
}
