/*
 * Value type naming a diagnostic test by class and method, with parsing from a dotted string and
 * value equality on both parts compared ordinally.
 */
using System;
using System.Linq;

namespace ValteMex.Orion.HealthPage.WebApi.Models
{
    public struct ActiveDiagnosticTest : IEquatable<ActiveDiagnosticTest>
    {
        public readonly string ClassName;
        public readonly string MethodName;

        public ActiveDiagnosticTest(string className, string methodName)
        {
            if (className == null)
                throw new ArgumentNullException("className");
            if (methodName == null)
                throw new ArgumentNullException("methodName");
            ClassName = className;
            MethodName = methodName;
        }

        /// <summary>
        /// Splits on dots and drops empty segments: the last segment is the method and the rest,
        /// rejoined with dots, is the class, so "A.B.C" gives "A.B" and "C", "A..B" gives "A" and
        /// "B", and a single segment throws.
        /// </summary>
        public static ActiveDiagnosticTest Parse(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            var parts = value.Split(new char[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                throw new ArgumentException("Invalid value.");
            return new ActiveDiagnosticTest(string.Join(".", parts.Take(parts.Length - 1)), parts.Last());
        }

        /// <summary>
        /// Turns any failure, including null input, into false with the default value, whose two
        /// fields are both null.
        /// </summary>
        public static bool TryParse(string value, out ActiveDiagnosticTest test)
        {
            try
            {
                test = Parse(value);
                return true;
            }
            catch (Exception)
            {
                test = default(ActiveDiagnosticTest);
            }

            return false;
        }

        public bool Equals(ActiveDiagnosticTest other)
        {
            return ClassName == other.ClassName && MethodName == other.MethodName;
        }

        public override bool Equals(object obj)
        {
            return obj is ActiveDiagnosticTest && Equals((ActiveDiagnosticTest) obj);
        }

        /// <summary>
        /// The null checks cover default instances, which bypass the constructor's null guards.
        /// </summary>
        public override int GetHashCode()
        {
            return (ClassName != null ? ClassName.GetHashCode() : 0) ^
                   (MethodName != null ? MethodName.GetHashCode() : 0);
        }

        public override string ToString()
        {
            return $"{ClassName}.{MethodName}";
        }
    }
}
