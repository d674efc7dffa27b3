/*
 * Registers the query language's built-in functions by name, works out each one's return type, and
 * builds the expression node for a call. A static, case-insensitive map pairs each name with a
 * return-type rule. The rule either yields a fixed type or copies the first argument's type.
 * GetFunctions turns each map key into a BuiltInFunction, with ToUtc and ToLocal marked as
 * inverses of each other. GetReturnType asks the map by the instance's name. Create lower-cases
 * that name and switches on it, slicing the argument sequence into the positions each expression
 * class needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query
{
    public sealed class BuiltInFunction : FunctionInfo
    {
        /// <summary>
        /// Keys are the canonical spellings that become function names through GetFunctions. Values
        /// decide return types for GetReturnType. A name needs both an entry here and a case in
        /// Create to be usable end to end.
        /// </summary>
        private static readonly IDictionary<string, FunctionReturnTypeEvaluator> functionMap;

        /// <summary>
        /// Runs once, before the first use of any static member, so the map is complete before
        /// GetFunctions or GetReturnType reads it.
        /// </summary>
        static BuiltInFunction()
        {
            // OrdinalIgnoreCase lets "getdate" and "GetDate" hit the same entry. Two keys that
            // differ only by case would make Add throw during type initialization, which leaves
            // the whole class unusable.
            functionMap = new Dictionary<string, FunctionReturnTypeEvaluator>(StringComparer.OrdinalIgnoreCase)
                              {
                                  {"Grouping", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"ToUtc", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"ToLocal", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"ToUtcFromServerLocal", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"ToServerLocalFromUtc", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"ChangeTimeZone", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"GetDate", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"GetUtcDate", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"DateTime", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"IsNull", new FirstArgumentReturnTypeEvaluator()},
                                  {"Max", new FirstArgumentReturnTypeEvaluator()},
                                  {"Count", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"Avg", new FixedReturnTypeEvaluator(TypeInformation.Double)},
                                  {"Min", new FirstArgumentReturnTypeEvaluator()},
                                  {"Abs", new FirstArgumentReturnTypeEvaluator()},
                                  {"Sum", new FirstArgumentReturnTypeEvaluator()},
                                  {"ToString", new FixedReturnTypeEvaluator(TypeInformation.String)},
                                  {"EscapeSWISUriValue", new FixedReturnTypeEvaluator(TypeInformation.String)},
                                  {"SplitStringToArray", new FixedReturnTypeEvaluator(TypeInformation.StringArray)},
                                  {"Floor", new FirstArgumentReturnTypeEvaluator()},
                                  {"Round", new FirstArgumentReturnTypeEvaluator()},
                                  {"Ceiling", new FirstArgumentReturnTypeEvaluator()},
                                  {"YearDiff", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"MonthDiff", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"WeekDiff", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"DayDiff", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"HourDiff", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"MinuteDiff", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"SecondDiff", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"MillisecondDiff", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"AddDate", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"AddYear", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"AddMonth", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"AddWeek", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"AddDay", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"AddHour", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"AddMinute", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"AddSecond", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"AddMillisecond", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"DownSample", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"Year", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"QuarterOfyear", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"DayOfYear", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"Month", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"Week", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"WeekDay", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"Day", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"Hour", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"Minute", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"Second", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"Millisecond", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"DateTrunc", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                                  {"UriEquals", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"ArrayContains", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"ToUpper", new FixedReturnTypeEvaluator(TypeInformation.String)},
                                  {"ToLower", new FixedReturnTypeEvaluator(TypeInformation.String)},
                                  {"Length", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"Concat", new FixedReturnTypeEvaluator(TypeInformation.String)},
                                  {"SubString", new FixedReturnTypeEvaluator(TypeInformation.String)},
                                  {"Replace", new FixedReturnTypeEvaluator(TypeInformation.String)},
                                  {"CharIndex", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"ArrayLength", new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                                  {"ArrayValueAt", new FirstArgumentReturnTypeEvaluator()}
                              };
        }

        /// <summary>
        /// Only GetFunctionInfo calls this, and it passes map keys, so every instance's Name is
        /// guaranteed to be found by functionMap[Name] in GetReturnType.
        /// </summary>
        private BuiltInFunction(string name) : base(name, null, false)
        {
        }

        /// <summary>
        /// Builds a fresh dictionary on each call, one instance per map key. ToDictionary is given
        /// no comparer, so unlike functionMap the result is case-sensitive: callers must look up
        /// "GetDate", not "getdate".
        /// </summary>
        public static Dictionary<string, FunctionInfo> GetFunctions()
        {
            return functionMap.Keys.Select(GetFunctionInfo).ToDictionary(f => f.Name);
        }

        /// <summary>
        /// Chooses per-name flags. The names are compared case-insensitively, matching the map's
        /// comparer, although the keys passed in already use the canonical casing.
        /// </summary>
        private static FunctionInfo GetFunctionInfo(string functionName)
        {
            if ("ToUtc".Equals(functionName, StringComparison.OrdinalIgnoreCase))
            {
                // ToUtc and ToLocal name each other as InverseName and carry the same monotonic
                // and injective flags. If one side of the pair changes, the other must change too
                // to stay consistent.
                return new BuiltInFunction(functionName)
                           {
                               InverseName = "ToLocal",
                               IsMonotonic = true,
                               IsInjective = true
                           };
            }

            if ("ToLocal".Equals(functionName, StringComparison.OrdinalIgnoreCase))
            {
                return new BuiltInFunction(functionName)
                           {
                               InverseName = "ToUtc",
                               IsMonotonic = true,
                               IsInjective = true
                           };
            }

            // Every other name keeps the defaults set by the base constructor.
            return new BuiltInFunction(functionName);
        }

        // ReSharper disable FunctionComplexityOverflow
        public override IFunctionExpression Create(IExpressionFactory factory, IEnumerable<IExpression> arguments,
                                                   TypeInformation resultType)
        {
            // Reused by the cases that first materialise part of the argument sequence.
            IExpression[] argsArray;
            // Name comes from a map key such as "QuarterOfyear", so lowering it gives
            // "quarterofyear". Every case label must therefore be all lower-case, which is why the
            // Names class keeps lower-case twins.
            switch (Name.ToLowerInvariant())
            {
                case Names.ToUtcLowerCase:
                    // First() throws on an empty argument list, and any arguments beyond the first
                    // are ignored. The ServerLocal variants below differ from this pair only in
                    // the boolean passed.
                    return new ConvertLocalToUtcExpression(arguments.First(), false);

                case Names.ToLocalLowerCase:
                    return new ConvertUtcToLocalExpresion(arguments.First(), false);

                case Names.ToUtcFromServerLocalLowerCase:
                    return new ConvertLocalToUtcExpression(arguments.First(), true);

                case Names.ToServerLocalFromUtcLowerCase:
                    return new ConvertUtcToLocalExpresion(arguments.First(), true);

                case "changetimezone":
                    // ElementAt enumerates the sequence once per call and throws
                    // ArgumentOutOfRangeException if fewer than two arguments were given. A third
                    // argument is ignored.
                    return new ChangeTimeZoneFunctionExpression(arguments.ElementAt(0), arguments.ElementAt(1));

                case "getdate":
                    // GetDate and GetUtcDate are the only cases that check arity explicitly and
                    // fail with an ArgumentException naming the function.
                    if (arguments.Count() != 0)
                    {
                        throw new ArgumentException("GetDate function does not take any paramters");
                    }

                    return new GetDateFunctionExpression();

                case Names.DateTimeLowerCase:
                    return new DateTimeFunctionExpression(arguments.First());

                case "getutcdate":
                    if (arguments.Count() != 0)
                    {
                        throw new ArgumentException("GetUtcDate function does not take any paramters");
                    }

                    return new GetUtcDateFunctionExpression();

                case Names.IsNullLowerCase:
                    // Take(2).ToArray() enumerates the arguments once and keeps at most two. With
                    // only one argument, argsArray[1] throws IndexOutOfRangeException. The same
                    // pattern recurs in the two-argument cases below.
                    argsArray = arguments.Take(2).ToArray();
                    return new IsNullFunctionExpression(argsArray[0], argsArray[1], resultType);

                case Names.GroupingLowerCase:
                    // Receives the whole unmaterialised sequence along with the shared singleton
                    // state manager.
                    return new GroupingFunctionExpression(arguments, AggregateExpressionStateManager.Instance);

                case "escapeswisurivalue":
                    return new EscapeSwisUriValueFunctionExpression(arguments.First());

                case "tostring":
                    return new ToStringFunctionExpression(arguments.First());

                case "splitstringtoarray":
                    return new SplitStringToArrayFunctionExpression(arguments.First(), resultType);

                case "round":
                    argsArray = arguments.Take(2).ToArray();
                    // Precision is optional. Round(x) leaves one element, so a literal 0 is used.
                    // Round(x, 2) passes the second argument. With no arguments, Length is 0, so
                    // argsArray[1] is read and throws. A third argument is cut off by Take(2).
                    var precision = argsArray.Length != 1
                                        ? argsArray[1]
                                        : new ScalarExpression<int>(0, TypeInformation.Int32);
                    return new RoundFunctionExpression(argsArray[0], precision, resultType);

                case "floor":
                    return new FloorFunctionExpression(arguments.First(), resultType);

                case "abs":
                    return new AbsFunctionExpression(arguments.First(), resultType);

                case "ceiling":
                    return new CeilingFunctionExpression(arguments.First(), resultType);

                case "downsample":
                    // Receives every argument, so any arity check is left to the expression class.
                    return new DownSampleExpression(arguments.ToArray());

                case "yeardiff":
                    argsArray = arguments.Take(2).ToArray();
                    // Arguments are passed in call order as the two operands. Every *Diff case
                    // differs only in the fixed DateInterval it supplies.
                    return new DateDiffFunctionExpression(DateInterval.Year, argsArray[0], argsArray[1]);

                case "monthdiff":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateDiffFunctionExpression(DateInterval.Month, argsArray[0], argsArray[1]);

                case "weekdiff":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateDiffFunctionExpression(DateInterval.Week, argsArray[0], argsArray[1]);

                case "daydiff":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateDiffFunctionExpression(DateInterval.Day, argsArray[0], argsArray[1]);

                case "hourdiff":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateDiffFunctionExpression(DateInterval.Hour, argsArray[0], argsArray[1]);

                case "minutediff":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateDiffFunctionExpression(DateInterval.Minute, argsArray[0], argsArray[1]);

                case "seconddiff":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateDiffFunctionExpression(DateInterval.Second, argsArray[0], argsArray[1]);

                case "milliseconddiff":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateDiffFunctionExpression(DateInterval.Millisecond, argsArray[0], argsArray[1]);

                case "adddate":
                    // Unlike the AddYear through AddMillisecond cases, which fix the interval
                    // themselves, AddDate passes its first argument in the position those cases
                    // fill with a DateInterval. It keeps three arguments for the three-expression
                    // constructor.
                    argsArray = arguments.Take(3).ToArray();
                    return new DateAddFunctionExpression(argsArray[0], argsArray[1], argsArray[2]);

                case "addyear":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateAddFunctionExpression(DateInterval.Year, argsArray[0], argsArray[1]);

                case "addmonth":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateAddFunctionExpression(DateInterval.Month, argsArray[0], argsArray[1]);

                case "addweek":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateAddFunctionExpression(DateInterval.Week, argsArray[0], argsArray[1]);

                case "addday":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateAddFunctionExpression(DateInterval.Day, argsArray[0], argsArray[1]);

                case "addhour":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateAddFunctionExpression(DateInterval.Hour, argsArray[0], argsArray[1]);

                case "addminute":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateAddFunctionExpression(DateInterval.Minute, argsArray[0], argsArray[1]);

                case "addsecond":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateAddFunctionExpression(DateInterval.Second, argsArray[0], argsArray[1]);

                case "addmillisecond":
                    argsArray = arguments.Take(2).ToArray();
                    return new DateAddFunctionExpression(DateInterval.Millisecond, argsArray[0], argsArray[1]);

                case "year":
                    // Each date-part name maps to one DatePart value. Note that "quarterofyear"
                    // maps to DatePart.Quarter.
                    return new DatePartFunctionExpression(DatePart.Year, arguments.First());

                case "quarterofyear":
                    return new DatePartFunctionExpression(DatePart.Quarter, arguments.First());

                case "dayofyear":
                    return new DatePartFunctionExpression(DatePart.DayOfYear, arguments.First());

                case "month":
                    return new DatePartFunctionExpression(DatePart.Month, arguments.First());

                case "week":
                    return new DatePartFunctionExpression(DatePart.Week, arguments.First());

                case "weekday":
                    return new DatePartFunctionExpression(DatePart.WeekDay, arguments.First());

                case "day":
                    return new DatePartFunctionExpression(DatePart.Day, arguments.First());

                case "hour":
                    return new DatePartFunctionExpression(DatePart.Hour, arguments.First());

                case "minute":
                    return new DatePartFunctionExpression(DatePart.Minute, arguments.First());

                case "second":
                    return new DatePartFunctionExpression(DatePart.Second, arguments.First());

                case "millisecond":
                    return new DatePartFunctionExpression(DatePart.Millisecond, arguments.First());

                case "datetrunc":
                    // First() and ElementAt(1) pass arguments 0 and 1 in call order, enumerating
                    // the sequence twice.
                    return new DateTruncFunctionExpression(arguments.First(), arguments.ElementAt(1));

                case "uriequals":
                    argsArray = arguments.Take(2).ToArray();
                    return new UriEqualsFunctionExpression(argsArray[0], argsArray[1]);

                case "toupper":
                    return new ToUpperFunctionExpression(arguments.First());

                case "tolower":
                    return new ToLowerFunctionExpression(arguments.First());

                case "length":
                    return new LengthFunctionExpression(arguments.First());

                case "concat":
                    // Concat takes every argument, so its arity is open-ended.
                    argsArray = arguments.ToArray();
                    return new ConcatFunctionExpression(argsArray);

                case "substring":
                    argsArray = arguments.Take(3).ToArray();
                    return new SubStringFunctionExpression(argsArray[0], argsArray[1], argsArray[2]);

                case "replace":
                    // ToArray keeps all arguments. Only the first three are used, and fewer than
                    // three throws IndexOutOfRangeException.
                    argsArray = arguments.ToArray();
                    return new ReplaceFunctionExpression(argsArray[0], argsArray[1], argsArray[2]);

                case "charindex":
                    argsArray = arguments.ToArray();
                    // The third argument is optional. Any count other than exactly three passes
                    // null, including a count of four, where both the third and the fourth
                    // arguments go unused.
                    return new CharIndexFunctionExpression(argsArray[0], argsArray[1],
                        argsArray.Length == 3 ? argsArray[2] : null);

                case "arraycontains":
                    argsArray = arguments.Take(2).ToArray();
                    return new ArrayContainsFunctionExpression(argsArray[0], argsArray[1]);

                case "arraylength":
                    return new ArrayLengthFunctionExpression(arguments.First());

                case "arrayvalueat":
                    argsArray = arguments.Take(2).ToArray();
                    // resultType is forwarded because ArrayValueAt's declared type comes from its
                    // first argument, by the rule in the map.
                    return new ArrayValueAtFunctionExpression(argsArray[0], argsArray[1], resultType);

                default:
                    // Reached by any map name without a case here. For example, Max, Count, Avg,
                    // Min and Sum have return-type rules in the map but no case in this switch.
                    throw new InvalidOperationException(string.Format("Unknown function '{0}'", Name));
            }
        }
        // ReSharper restore FunctionComplexityOverflow

        public override TypeInformation GetReturnType(IEnumerable<TypeInformation> argumentTypes)
        {
            // Always finds an entry, since Name is a map key. The argument types are copied into
            // an array before the evaluator sees them.
            return functionMap[Name].EvaluateReturnType(Name, argumentTypes.ToArray());
        }

        /// <summary>
        /// Ignores the argument types and arity entirely. For example, Count(x) is Int32 whatever
        /// the type of x.
        /// </summary>
        private class FixedReturnTypeEvaluator : FunctionReturnTypeEvaluator
        {
            private readonly TypeInformation typeInformation;

            public FixedReturnTypeEvaluator(TypeInformation typeInformation)
            {
                this.typeInformation = typeInformation;
            }

            public override TypeInformation EvaluateReturnType(string functionName,
                                                               IEnumerable<TypeInformation> arguments)
            {
                return typeInformation;
            }
        }

        /// <summary>
        /// Gives the call the type of its first argument. For example, Max over a Double column
        /// yields Double, and Abs over an Int32 yields Int32.
        /// </summary>
        private class FirstArgumentReturnTypeEvaluator : FunctionReturnTypeEvaluator
        {
            public override TypeInformation EvaluateReturnType(string functionName,
                                                               IEnumerable<TypeInformation> arguments)
            {
                // Reads only the first element, so any later argument types have no effect on the
                // result.
                var typeInformationEnumerator = arguments.GetEnumerator();
                if (!typeInformationEnumerator.MoveNext())
                {
                    // An empty argument list fails here, at type evaluation, with a
                    // ParserException naming the function, before Create is ever reached.
                    throw new ParserException(string.Format("Expecting at least 1 argument for function {0}", functionName));
                    
                }

                return typeInformationEnumerator.Current; // return type of the first argument
            }
        }

        /// <summary>
        /// Private to this class. Each map entry holds one instance of a subclass, and instances
        /// are shared across all calls.
        /// </summary>
        private abstract class FunctionReturnTypeEvaluator
        {
            public abstract TypeInformation EvaluateReturnType(string functionName, IEnumerable<TypeInformation> arguments);
        }

        /// <summary>
        /// Pairs a canonical name with the lower-cased form that Create's switch matches. Each
        /// lower-case constant must equal ToLowerInvariant of its partner, otherwise that case can
        /// never be reached.
        /// </summary>
        internal static class Names
        {
            public const string Grouping = "Grouping";
            public const string GroupingLowerCase = "grouping";

            public const string ToLocal = "ToLocal";
            public const string ToLocalLowerCase = "tolocal";

            public const string ToUtc = "ToUtc";
            public const string ToUtcLowerCase = "toutc";

            public const string ToUtcFromServerLocal = "ToUtcFromServerLocal";
            public const string ToUtcFromServerLocalLowerCase = "toutcfromserverlocal";

            public const string ToServerLocalFromUtc = "ToServerLocalFromUtc";
            public const string ToServerLocalFromUtcLowerCase = "toserverlocalfromutc";

            public const string DateTime = "DateTime";
            public const string DateTimeLowerCase = "datetime";

            public const string IsNull = "IsNull";
            public const string IsNullLowerCase = "isnull";
        }
    }
}
