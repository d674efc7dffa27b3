/*
 * Holds a variable's name, runtime type and value for expression building.
 */
using System;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator
{
    [Serializable]
    public class Variable
    {
        public Type Type { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
