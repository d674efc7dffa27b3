/*
 * Registers eighteen fixed, one-argument numeric functions for the expression evaluator: two
 * temperature conversions and sixteen conversions between binary-multiple size units. The
 * constructor builds each FunctionInfo entry once, pairing a name, a call template, a category and
 * an expression tree over a double. PredefinedFunctions exposes that list, and GetFunction finds
 * an entry by name without regard to case.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.Orion.Core.Common.ExpressionEvaluator;

#endregion

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator.Functions
{
    [Serializable]
    public class ConvertingFunctionsDefinition : IFunctionsDefinition
    {
        /// <summary>
        /// Each constant is 1024 times the one before it (2^10, 2^20, 2^30, 2^40). Units one step
        /// apart convert by KILOBYTE, two steps apart by MEGABYTE, and three steps apart by
        /// GIGABYTE.
        /// </summary>
        private const double KILOBYTE = 1024;
        private const double MEGABYTE = 1048576;
        private const double GIGABYTE = 1073741824;
        /// <summary>
        /// Only XToTera uses this, because it is the only conversion that spans four steps.
        /// </summary>
        private const double TERABYTE = 1099511627776;

        /// <summary>
        /// Readonly and assigned once, at the end of the constructor, so it never changes after
        /// construction.
        /// </summary>
        readonly List<FunctionInfo> _functions;

        public IEnumerable<FunctionInfo> PredefinedFunctions
        {
            // Hands out the same list instance rather than a copy, enumerated in the order the
            // constructor added the entries.
            get { return _functions; }
        }

        public FunctionInfo GetFunction(string name)
        {
            // The comparison uses the invariant culture and ignores case, so "ctof" and "CTOF"
            // both find CToF. An unknown name yields the default FunctionInfo value instead of
            // throwing.
            return _functions.FirstOrDefault(f => f.FunctionName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }
        
        public ConvertingFunctionsDefinition()
        {
            var functions = new List<FunctionInfo>();

            // Every entry sets MinParametersCount and MaxParametersCount to 1, so each function
            // takes exactly one argument. The formula is stored as an expression tree rather than
            // a compiled delegate. Example: CToF(100) = 100 * 1.8 + 32 = 212.
            functions.Add(new FunctionInfo
            {
                FunctionName = "CToF",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "CToF(<value>)",
                Category = "Temperature",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    arg => arg * 1.8 + 32
                )
            });

            // Writing 5.0 keeps the division in double arithmetic. The integer division 5 / 9
            // would give 0 and make every result 0. Example: FToC(212) = (212 - 32) * 5/9 = 100.
            functions.Add(new FunctionInfo
            {
                FunctionName = "FToC",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "FToC(<value>)",
                Category = "Temperature",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => (arg - 32) * (5.0 / 9)
                )
            });

            // The X prefix stands for the base unit, so converting to kilo divides by 1024.
            // Example: XToKilo(2048) = 2.
            functions.Add(new FunctionInfo
            {
                FunctionName = "XToKilo",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "XToKilo(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg / KILOBYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "XToMega",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "XToMega(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg / MEGABYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "XToGiga",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "XToGiga(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg / GIGABYTE
                )
            });

            // Example: XToTera(1099511627776) = 1.
            functions.Add(new FunctionInfo
            {
                FunctionName = "XToTera",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "XToTera(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => (arg / TERABYTE)
                )
            });

            // Converting to a larger unit divides by the step factor. Example: KiloToGiga(1048576)
            // = 1048576 / MEGABYTE = 1.
            functions.Add(new FunctionInfo
            {
                FunctionName = "KiloToMega",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "KiloToMega(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg / KILOBYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "KiloToGiga",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "KiloToGiga(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg / MEGABYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "KiloToTera",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "KiloToTera(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg / GIGABYTE
                )
            });

            // Converting to a smaller unit multiplies by the step factor. Example: MegaToKilo(3) =
            // 3 * 1024 = 3072.
            functions.Add(new FunctionInfo
            {
                FunctionName = "MegaToKilo",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "MegaToKilo(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg * KILOBYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "MegaToGiga",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "MegaToGiga(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg / KILOBYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "MegaToTera",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "MegaToTera(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg / MEGABYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "GigaToKilo",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "GigaToKilo(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg * MEGABYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "GigaToMega",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "GigaToMega(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg * KILOBYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "GigaToTera",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "GigaToTera(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg / KILOBYTE
                )
            });

            // Tera and kilo are three steps apart, so TeraToKilo(1) = 1073741824.
            functions.Add(new FunctionInfo
            {
                FunctionName = "TeraToKilo",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "TeraToKilo(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg * GIGABYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "TeraToMega",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "TeraToMega(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg * MEGABYTE
                )
            });

            functions.Add(new FunctionInfo
            {
                FunctionName = "TeraToGiga",
                MinParametersCount = 1,
                MaxParametersCount = 1,
                FunctionStub = "TeraToGiga(<value>)",
                Category = "Convert",
                FuncExpression = (Expression<Func<double, double>>)
                (
                    (arg) => arg * KILOBYTE
                )
            });

            // Assigned only after every entry has been added, so the field always holds the
            // complete table.
            _functions = functions;
        }
    }
}
