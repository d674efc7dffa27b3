/*
 * Works out the return type of a query function from its name and argument types. A fixed,
 * case-insensitive table covers built-in functions. Each entry either returns one set type or
 * copies the type of the first argument. Names missing from the table are looked up in the data
 * provider catalog, and the owning provider supplies the type. Aggregate calls use the same table
 * with their single argument.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query
{
    static internal class FunctionHelper
    {
        /// <summary>
        /// One strategy per built-in function: it turns the function name and argument types into a
        /// return type.
        /// </summary>
        private abstract class FunctionReturnTypeEvaluator 
        {
            public abstract TypeInformation EvaluateReturnType(string functionName,IEnumerable<TypeInformation> arguments);
        }

        /// <summary>
        /// Ignores the arguments; for example "Count" always gives Int32 and "Avg" always gives
        /// Double, whatever the argument type is.
        /// </summary>
        private class FixedReturnTypeEvaluator : FunctionReturnTypeEvaluator 
        {
            private TypeInformation typeInformation;
            
            public FixedReturnTypeEvaluator(TypeInformation typeInformation)
            {
                this.typeInformation = typeInformation;
            }

            public override TypeInformation EvaluateReturnType(string functionName, IEnumerable<TypeInformation> arguments)
            {
                return typeInformation;
            }
        }

        /// <summary>
        /// Returns the first argument's type unchanged, so Max over an Int64 column gives Int64 and
        /// Abs over Double gives Double.
        /// </summary>
        private class FirstArgumentReturnTypeEvaluator : FunctionReturnTypeEvaluator 
        {
            public override TypeInformation EvaluateReturnType(string functionName, IEnumerable<TypeInformation> arguments)
            {
                IEnumerator<TypeInformation> enumerator = arguments.GetEnumerator();
                // Only the first element is read, so later arguments never change the result.
                if (!enumerator.MoveNext())
                {
                    throw new ParserException(string.Format("Expecting at least 1 argument for function {0}", functionName));            
                }

                return enumerator.Current;
            }
        }

        /// <summary>
        /// The table uses ordinal ignore-case keys, so "max", "MAX" and "Max" all find the same
        /// entry.
        /// </summary>
        static private readonly Dictionary<string,FunctionReturnTypeEvaluator> simpleFunctionMap = 
            new Dictionary<string, FunctionReturnTypeEvaluator>(StringComparer.OrdinalIgnoreCase)
            {
                {"ToUtc", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                {"GetDate", new FixedReturnTypeEvaluator(TypeInformation.DateTime)},
                {"IsNull",new FirstArgumentReturnTypeEvaluator()},
                {"Max",new FirstArgumentReturnTypeEvaluator()},
                {"Count",new FixedReturnTypeEvaluator(TypeInformation.Int32)},
                {"Avg",new FixedReturnTypeEvaluator(TypeInformation.Double)},
                {"Min",new FirstArgumentReturnTypeEvaluator()},
                {"Abs",new FirstArgumentReturnTypeEvaluator()},
                {"Sum",new FirstArgumentReturnTypeEvaluator()},
                {"ToString",new FixedReturnTypeEvaluator(TypeInformation.String)},
                {"EscapeSWISUriValue",new FixedReturnTypeEvaluator(TypeInformation.String)},
                {"SplitStringToArray",new FixedReturnTypeEvaluator(TypeInformation.StringArray)},
                {"Floor",new FirstArgumentReturnTypeEvaluator()},
                {"Round",new FirstArgumentReturnTypeEvaluator()},
                {"Ceiling",new FirstArgumentReturnTypeEvaluator()},
                {"UriEquals",new FixedReturnTypeEvaluator(TypeInformation.Int32)}
            };
        
        /// <summary>
        /// Throws ParserException when the name is in neither the table nor the catalog. A table
        /// entry that copies the first argument also throws it when given no arguments.
        /// </summary>
        public static TypeInformation GetFunctionReturnType(string functionName, IEnumerable<TypeInformation> arguments, IDataProviderCatalog catalog)
        {
            FunctionReturnTypeEvaluator evaluator;
            // The built-in table is checked first, so a provider function with the same name as a
            // built-in one is never reached.
            if (simpleFunctionMap.TryGetValue(functionName, out evaluator))
            {
                return evaluator.EvaluateReturnType(functionName, arguments);
            }
            else
            {
                // The catalog first maps the function name to a provider name, then the provider
                // itself is looked up to get the type.
                string providerName;
                if(catalog.TryGetDataProviderForFunction(functionName, out providerName))
                {
                    IDataProvider provider;
                    catalog.TryGetDataProvider(providerName, out provider);
                    return provider.GetFunctionReturnType(functionName);                
                }
                else
                {
                    throw new ParserException(string.Format("Function {0} not found", functionName));
                }
            }
        }

        /// <summary>
        /// Looks up only the built-in table; provider functions are not searched here, and a
        /// missing name throws ParserException.
        /// </summary>
        public static TypeInformation GetAggregateFunctionReturnType(string functionName, TypeInformation argument)
        {
            FunctionReturnTypeEvaluator evaluator;
            if (!simpleFunctionMap.TryGetValue(functionName, out evaluator))
                throw new ParserException(string.Format("Aggregate function {0} not found", functionName));
            // The lone argument is wrapped in a one-element array, so a strategy that copies the
            // first argument returns that argument's type; for example Sum over Decimal gives
            // Decimal.
            return evaluator.EvaluateReturnType(functionName, new TypeInformation[]{argument});
        }
    }
}
