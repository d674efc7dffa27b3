/*
 * Checks and evaluates arithmetic expressions. An ANTLR-generated lexer and parser read the text,
 * the engine validates the variables and functions the parser recognized, ExprTreeWalker turns the
 * parse tree into a LINQ expression tree, and that tree is compiled into a delegate. Evaluate
 * builds and runs a new parameterless delegate on every call. EvaluateDynamic compiles, once per
 * expression text, a delegate that takes a variable dictionary, and caches it per instance.
 * Subclasses supply AllowedVariables and Functions and may set VariableConvertor and
 * VariableChecker; every problem found while parsing is returned together in one
 * InvalidInputException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using ValteMex.Orion.Core.Common.ExpressionEvaluator.Functions;
using ValteMex.Orion.Core.Common.ExpressionEvaluator.Grammar;
using Resources = ValteMex.Orion.Core.Common.Strings.Resources;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator
{
    public abstract class ExprEvaluationEngine
    {
        /// <summary>
        /// Keyed by the exact expression text, so case and spacing matter. Two threads that miss on
        /// the same text may both compile it, and the later store wins.
        /// </summary>
        private readonly ConcurrentDictionary<string, Func<IDictionary<string, Variable>, double>> _compiledMethodCache = new ConcurrentDictionary<string, Func<IDictionary<string, Variable>, double>>();
        /// <summary>
        /// Static, so all engine instances share one logger.
        /// </summary>
        private static readonly ValteMex.Logging.Log _log = new ValteMex.Logging.Log();

        #region Protected properties

        /// <summary>
        /// When null, the variable-name check is skipped. Names are lowercased before lookup, so
        /// entries must be lowercase to ever match.
        /// </summary>
        protected abstract IEnumerable<string> AllowedVariables { get; }
        protected abstract IFunctionsDefinition Functions { get; }

        protected ValteMex.Logging.Log Log { get { return _log; } }
        /// <summary>
        /// Handed to the tree walker only by Evaluate; EvaluateDynamic uses a lookup into its own
        /// variables dictionary instead.
        /// </summary>
        protected Func<string, Variable> VariableConvertor { get; set; }


        /// <summary>
        /// Called with the parser's recognized variable names; the errors it returns are added to
        /// the parser errors. It runs whether or not AllowedVariables is set, and null skips it.
        /// </summary>
        protected Func<List<string>, List<ExprEvalErrorDescription>> VariableChecker { get; set; }

        #endregion

        #region Protected methods

        /// <summary>
        /// Only validates: the parse tree is discarded. When throwException is true, a failure
        /// throws InvalidInputException with every collected error instead of returning false.
        /// </summary>
        protected bool TryParse(string expression, bool throwException)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat("Trying parse expression: {0} ...", expression);

            object parseTree;
            List<ExprEvalErrorDescription> errorList;
            var success = TryParse(expression, out parseTree, out errorList);

            if (Log.IsDebugEnabled)
                Log.DebugFormat("Expression : {0} parsed with result: {1}", expression, success);

            if (!success && throwException)
            {
                throw new InvalidInputException(errorList);
            }
            return success;
        }

        protected bool TryParse(string expression)
        {
            return TryParse(expression, false);
        }

        /// <summary>
        /// Nothing is cached here, so each call pays for parsing, walking and compiling.
        /// </summary>
        protected double Evaluate(string expression)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat("Starting evaluate expression: {0} ...", expression);

            object parseTree;
            List<ExprEvalErrorDescription> errorList;

            // A parse that succeeds but yields no tree is also rejected, in that case with a
            // possibly empty error list.
            if (TryParse(expression, out parseTree, out errorList) && parseTree != null)
            {
                var walker = new ExprTreeWalker(new CommonTreeNodeStream(parseTree))
                {
                    Functions = Functions,
                    VariableConvertor = VariableConvertor
                };
                Expression exp = walker.start(null);

                if (Log.IsDebugEnabled)
                    Log.DebugFormat("Compiling expression tree {0} ...", parseTree);
                // Wraps the tree in a zero-argument lambda, compiles it and invokes it once.
                return Expression.Lambda<Func<double>>(exp).Compile()();
            }
            throw new InvalidInputException(errorList);
        }

        /// <summary>
        /// Callers that pass the same syncLock object serialize parsing and tree walking; compiling
        /// and invoking run outside the lock.
        /// </summary>
        protected double EvaluateDynamic(string expression, IDictionary<string, Variable> variables, object syncLock = null)
        {
            if (Log.IsVerboseEnabled)
                Log.VerboseFormat("Starting dynamically evaluate expression: {0} ...", expression);

            Func<IDictionary<string, Variable>, double> compiledMethod;
            // A cache hit skips parsing and every validation. Later changes to AllowedVariables,
            // VariableChecker or Functions therefore do not affect expressions that were already
            // compiled.
            if (!_compiledMethodCache.TryGetValue(expression, out compiledMethod))
            {
                object parseTree = null;
                List<ExprEvalErrorDescription> errorList = null;
                Expression exp = null;
                // The walker and the final lambda must get this same ParameterExpression instance,
                // otherwise compilation cannot bind the dictionary reads.
                var parameter = Expression.Parameter(typeof(IDictionary<string, Variable>), "variableDict");

                var tryParseSuccess = false;
                // Wrapped in a delegate so the same steps run with or without the lock; results
                // come out through the captured locals.
                var parseAction = new Action(() => {
                    tryParseSuccess = TryParse(expression, out parseTree, out errorList) && parseTree != null;
                    if (tryParseSuccess)
                    {
                        var walker = new ExprTreeWalker(new CommonTreeNodeStream(parseTree))
                        {
                            Functions = Functions,
                            VariableConvertor = (key) => (variables[key.ToLowerInvariant()])
                        };
                        exp = walker.start(parameter);
                    }
                });

                if (syncLock != null)
                {
                    lock (syncLock)
                    {
                        parseAction();
                    }
                }
                else
                {
                    parseAction();
                }

                if (!tryParseSuccess)
                {
                    throw new InvalidInputException(errorList);
                }

                if (Log.IsDebugEnabled)
                    Log.DebugFormat("Compiling expression tree {0} ...", parseTree);

                // The compiled delegate reads values from whatever dictionary it is given, so one
                // cached delegate serves later calls with different values.
                compiledMethod = Expression.Lambda<Func<IDictionary<string, Variable>, double>>(exp, parameter).Compile();
                _compiledMethodCache[expression] = compiledMethod;
            }

            var result = compiledMethod(variables);

            // Any infinite result is reported as division by zero: 1/0 gives +Infinity, and an
            // overflow such as 1e308*10 does too. NaN from 0/0 is returned unchanged.
            if (double.IsInfinity(result))
            {
                throw new DivideByZeroException();
            }

            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A null expression throws. Lexical errors end the check at once, so only lexer errors are
        /// returned. Otherwise parser, variable and function errors all accumulate in parser.Errors
        /// and are copied out together.
        /// </summary>
        private bool TryParse(string expression, out object tree, out List<ExprEvalErrorDescription> errorList)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            if (Log.IsDebugEnabled)
                Log.DebugFormat("Parsing expression: {0} ...", expression);

            errorList = new List<ExprEvalErrorDescription>();

            var lexer = new ExprLexer(expression);
            var parser = new ExprParser(new CommonTokenStream(lexer));

            tree = parser.start().Tree;

            if (lexer.Errors != null && lexer.Errors.Count > 0)
            {
                if (Log.IsInfoEnabled)
                    Log.InfoFormat("Lexical errors when parsing  expression: {0} ...", expression);

                errorList.AddRange(lexer.Errors);
                // The tree is cleared so that callers which also test the tree for null reject the
                // expression.
                tree = null;
                return false;
            }

            if (AllowedVariables != null)
            {
                foreach (string varName in parser.RecognizedVariables)
                {
                    // Comparison uses the lowercased name: "CPU" in an expression matches an
                    // allowed entry "cpu".
                    if (!AllowedVariables.Contains(varName.ToLowerInvariant()))
                    {
                        if (Log.IsInfoEnabled)
                            Log.InfoFormat("Not supported variable: {0} in expression: {1} ...", varName, expression);
                        parser.Errors.Add(new ExprEvalErrorDescription()
                                              {
                                                  Type = ExprEvalErrorType.UnknownVariable,
                                                  InvalidText = varName,
                                                  CharPosition = -1
                                              });

                    }
                }
            }
            if (VariableChecker != null)
            {
                parser.Errors.AddRange(VariableChecker(parser.RecognizedVariables));
            }

            // check functions
            foreach (RecognizedFunctionInfo recityFunc in parser.RecognizedFunctions)
            {
                // Each recognized call is checked, so a function used twice can yield two errors.
                // Limits are inclusive: with Min 1 and Max 2, three arguments give
                // InvalidParametersCount.
                FunctionInfo funcInf = Functions.GetFunction(recityFunc.FunctionName);
                if (funcInf == null)
                {
                    if (Log.IsInfoEnabled)
                        Log.InfoFormat("Not supported function: {0} in expression: {1} ...", recityFunc.FunctionName, expression);
                    parser.Errors.Add(new ExprEvalErrorDescription()
                                          {
                                              Type = ExprEvalErrorType.UnknownFunction,
                                              InvalidText = recityFunc.FunctionName,
                                              CharPosition = -1
                                          });     
                } 
                // parameters count check
                else if (funcInf.MinParametersCount > recityFunc.ArgumentsCount || funcInf.MaxParametersCount < recityFunc.ArgumentsCount)
                {
                    if (Log.IsInfoEnabled)
                        Log.InfoFormat("Invalid arguments for function: {0} in expression: {1} ...", recityFunc.FunctionName, expression);
                    parser.Errors.Add(new ExprEvalErrorDescription()
                                          {
                                              Type = ExprEvalErrorType.InvalidParametersCount,
                                              InvalidText = recityFunc.FunctionName,
                                              CharPosition = -1
                                          });     
                }
            }

            // Success means no parser errors and no errors added above.
            if (parser.Errors.Count == 0)
                return true;

            errorList.AddRange(parser.Errors);
            return false;
        }
        #endregion
    }
}
