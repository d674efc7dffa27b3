/*
 * Holds the operators that discovery filter expressions use to test a value. OperatorFactory turns
 * an operator name into an IOperator. ConvertValue parses the filter's text into an operand, and
 * Validate tests a subject operand against it. Text operators compare case-insensitively under the
 * current culture. Names starting with "#" work on space-separated integers, and a leading "!"
 * gives the negated form.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace ValteMex.Interfaces.Discovery.Expressions
{
    internal static class Constants
    {
        /// <summary>
        /// Filter values are split on single spaces only, so two spaces in a row give an empty
        /// entry.
        /// </summary>
        public const char DELIMITER = ' ';

        /// <summary>
        /// Extension giving a culture-aware, case-insensitive substring test. An empty toCheck
        /// gives index 0 and so counts as contained.
        /// </summary>
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }
    }

    internal class StringOperand : IOperand
    {
        public string Value { get; set; }
    }

    internal class StringArrayOperand : IOperand
    {
        public string[] Values { get; set; }
    }

    internal class NumberArrayOperand : IOperand
    {
        public int[] Values { get; set; }
    }
    /// <summary>
    /// Keeps the whole filter text as one string, for the equals and regex operators.
    /// </summary>
    internal abstract class StringOperator : IOperator
    {
        public abstract bool Validate(IOperand o, IOperand value);

        public IOperand ConvertValue(string value)
        {
            return new StringOperand()
            {
                Value = value
            };
        }
    }

    internal abstract class StringArrayOperator : IOperator
    {
        public abstract bool Validate(IOperand o, IOperand value);

        public IOperand ConvertValue(string value)
        {
            // "eth fast" becomes ["eth", "fast"]. An empty value becomes [""], which every subject
            // contains, so the "any" and "all" forms then always match.
            return new StringArrayOperand()
            {
                Values = value.Split(Constants.DELIMITER)
            };
        }
    }

    internal abstract class NumberArrayOperator : IOperator
    {
        public abstract bool Validate(IOperand o, IOperand value);

        public IOperand ConvertValue(string value)
        {
            // Each entry must parse as an int. An empty entry or a non-number throws
            // FormatException here, before any matching starts.
            return new NumberArrayOperand()
            {
                Values = value.Split(Constants.DELIMITER).Select(v => int.Parse(v)).ToArray()
            };
        }
    }

    internal class ContainsAnyOp : StringArrayOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            // Both operands are cast with as, so the subject must be a StringOperand and the value
            // a StringArrayOperand, or a NullReferenceException follows.
            return (value as StringArrayOperand).Values.Any(v => (o as StringOperand).Value.Contains(v, StringComparison.CurrentCultureIgnoreCase));
        }
    }

    internal class NotContainsAnyOp : StringArrayOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            // True as soon as one listed word is missing from the subject. With ["eth", "fast"]
            // and the subject "eth0", this is true because "fast" is missing.
            return (value as StringArrayOperand).Values.Any(v => !(o as StringOperand).Value.Contains(v, StringComparison.CurrentCultureIgnoreCase));
        }
    }

    internal class ContainsAllOp : StringArrayOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            return (value as StringArrayOperand).Values.All(v => (o as StringOperand).Value.Contains(v, StringComparison.CurrentCultureIgnoreCase));
        }
    }

    internal class NotContainsAllOp : StringArrayOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            // True only when the subject contains none of the listed words.
            return (value as StringArrayOperand).Values.All(v => !(o as StringOperand).Value.Contains(v, StringComparison.CurrentCultureIgnoreCase));
        }
    }

    internal class EqualsOp : StringOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            // A whole-string comparison that ignores case, so "Eth0" equals "eth0". The subject
            // must not be null.
            return (value as StringOperand).Value.Equals((o as StringOperand).Value, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    internal class NotEqualsOp : StringOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            return !(value as StringOperand).Value.Equals((o as StringOperand).Value, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    internal class RegexOp : StringOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            // The filter value is used as the pattern, and it is compiled again on each call.
            // Without anchors it matches anywhere in the subject, and Singleline lets "." also
            // match newlines.
            return Regex.Match((o as StringOperand).Value, (value as StringOperand).Value, RegexOptions.IgnoreCase | RegexOptions.Singleline).Success;
        }
    }

    internal class NotRegexOp : StringOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            return !Regex.Match((o as StringOperand).Value, (value as StringOperand).Value, RegexOptions.IgnoreCase | RegexOptions.Singleline).Success;
        }
    }

    internal class NumContainsAnyOp : NumberArrayOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            // The subject must also be a NumberArrayOperand. With the value [10, 20] and the
            // subject [20, 30], this is true because 20 is shared; #all is false, !#any is true
            // because 10 is missing, and !#all is false.
            return (value as NumberArrayOperand).Values.Any(v => (o as NumberArrayOperand).Values.Contains(v));
        }
    }

    internal class NumNotContainsAnyOp : NumberArrayOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            return (value as NumberArrayOperand).Values.Any(v => !(o as NumberArrayOperand).Values.Contains(v));
        }
    }

    internal class NumContainsAllOp : NumberArrayOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            return (value as NumberArrayOperand).Values.All(v => (o as NumberArrayOperand).Values.Contains(v));
        }
    }

    internal class NumNotContainsAllOp : NumberArrayOperator
    {
        public override bool Validate(IOperand o, IOperand value)
        {
            return (value as NumberArrayOperand).Values.All(v => !(o as NumberArrayOperand).Values.Contains(v));
        }
    }

    internal static class OperatorFactory
    {
        public static IOperator GetOperator(string name)
        {
            // Names are lowercased first, so "ANY" and "any" pick the same operator. A null name
            // throws before any case is checked. Each call returns a new operator instance.
            switch(name.ToLower())
            {
                case "all":
                    return new ContainsAllOp();
                case "!all":
                    return new NotContainsAllOp();
                case "any":
                    return new ContainsAnyOp();
                case "!any":
                    return new NotContainsAnyOp();
                case "equals":
                    return new EqualsOp();
                case "!equals":
                    return new NotEqualsOp();
                case "regex":
                    return new RegexOp();
                case "!regex":
                    return new NotRegexOp();

                case "#all":
                    return new NumContainsAllOp();
                case "!#all":
                    return new NumNotContainsAllOp();
                case "#any":
                    return new NumContainsAnyOp();
                case "!#any":
                    return new NumNotContainsAnyOp();

                default:
                    // Any name not listed above, including an empty name, throws here.
                    throw new ArgumentOutOfRangeException("Unknown operator: " + name);
            }
        }
    }
}
