/*
 * Enumerations for query literal value types, unary operators, join kinds, XML return formats and
 * sort directions.
 */
using System;

namespace ValteMex.Data.SWQL
{
    /// <summary>
    /// Values are explicit and out of declaration order, so integer casts must use these numbers:
    /// for example, Int is 84 and Long is 81.
    /// </summary>
    public enum ValueType
    {
        Boolean = 0,
        DateTime = 1, 

        Int = 84,
        Long = 81,
        Float = 80, 
        Double = 79,
        Identifier = 100, 
        String = 99, 
        NULL = 32,
    }

    public enum UnaryOperator
    {
        Positive = 0, 
        Negative = 1, 
        BitwizeNot = 2, 
        IsNull = 3,
        IsNotNull = 4,
    }

    public enum JoinType
    {
        Inner = 0, 
        Left = 1, 
        Right = 2, 
        Full = 3, 
    }

    public enum XmlReturnFormat
    {
        Raw = 0, 
        Auto = 1,
    }
    public enum SortDirection
    {
        Ascending = 0, 
        Descending = 1,
    }
}
