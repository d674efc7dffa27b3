/*
 * Identifies which built-in function an IFunctionExpression stands for. The value is read back
 * through FunctionType and passed to IExpressionFactory.MakeFunctionExpression, and Custom covers
 * functions outside this fixed set. Values are numbered from zero in declaration order, so
 * inserting one shifts every later number.
 */
using System;
using System.Data.SqlTypes;

namespace ValteMex.Data.Query.Expressions
{
    public enum FunctionExpressionType
    {
        Custom,
        Floor,
        EscapeSwisUriValue,
        Abs,
        SplitStringToArray,
        Ceiling,
        Round,
        DateDiff,
        DateAdd,
        DatePart,
        GetDate,
        GetUtcDate,
        DateTime,
        ToString,
        IsNull,
        ToUtc,
        ToLocal,
        UriEquals,
        ArrayContains,
        ToUpper,
        ToLower,
        Concat,
        SubString,
        DateTrunc,
        ChangeTimeZone,
        ArrayLength,
        ArrayValueAt,
        Length,
        Grouping,
        Replace,
        DownSample,
        CharIndex,
        ToUtcFromServerLocal,
        ToServerLocalFromUtc,
    }
}
