using System;
using System.Collections.Generic;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// Maps function names to FunctionInfo and builds function expressions from names. Providers
    /// can register fixed functions or a resolver that looks names up on demand.
    /// </summary>
    public interface IFunctionRegistry
    {
        void RegisterFunctions(IDataProvider provider, IEnumerable<FunctionInfo> functions);
        void RegisterFunction(IDataProvider provider, FunctionInfo function);
        /// <summary>
        /// The resolver receives a function name and returns its FunctionInfo. It is tied to the
        /// provider it is registered with.
        /// </summary>
        void RegisterFunctionResolver(IDataProvider provider, Func<string, FunctionInfo> functionResolver);

        /// <summary>
        /// Lookup by name only, with no provider.
        /// </summary>
        FunctionInfo GetFunction(string functionName);
        /// <summary>
        /// Get FunctionInfo for specified function name
        /// </summary>
        /// <param name="provider">IDataProvider with function resolver</param>
        /// <param name="functionName">name of the function</param>
        /// <param name="funcInfo">out parameter stores required metadata</param>
        /// <returns>True if the function is resolved by provider, otherwise false</returns>
        bool GetFunction(IDataProvider provider, string functionName, out FunctionInfo funcInfo);

        /// <summary>
        /// The return type can depend on the argument types, so the caller passes them in argument
        /// order.
        /// </summary>
        TypeInformation GetFunctionReturnType(
            string functionName,
            IEnumerable<TypeInformation> paramTypes);

        IFunctionExpression MakeFunction(string functionName,
                                         IEnumerable<IExpression> arguments);
        /// <summary>
        /// This overload takes the return type as given instead of working it out from the
        /// arguments.
        /// </summary>
        IFunctionExpression MakeFunction(string functionName,
                                         IEnumerable<IExpression> arguments,
                                         TypeInformation returnType);
    }
}
