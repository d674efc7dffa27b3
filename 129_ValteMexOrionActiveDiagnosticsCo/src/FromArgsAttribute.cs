/*
 * Attaches a non-negative Index to a method parameter; zero is accepted, and a negative value
 * throws ArgumentException when the attribute is constructed.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class FromArgsAttribute : Attribute
    {
        public FromArgsAttribute(int index)
        {
            if (index < 0)
            {
                throw new ArgumentException("The argument must have a non-negative value.", "index");
            }

            Index = index;
        }

        public int Index { get; }
    }
}
