namespace ValteMex.Data.Utility
{
    /// <summary>
    /// Scalar SWQL data types; TypeInformation adds the array flag. The values index the
    /// comparer tables of TypeHelper.
    /// </summary>
    public enum DataType
    {
        Void,
        Null,
        Blob,
        Boolean,
        Byte,
        Char,
        DateTime,
        Decimal,
        Double,
        Guid,
        Int16,
        Int32,
        Int64,
        Single,
        String,
        StringUnmodified,
        Type,
        Uri
    }
}
