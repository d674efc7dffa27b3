namespace ValteMex.Common
{
    /// <summary>
    /// This class wraps data types that we want to use with auto reset without extra code.
    /// </summary>
    public class WrappedDataType<TDataType> : IAutoReset
    {
        /// <summary>
        /// The data without the attribute.
        /// </summary>
        public TDataType Data { get; set; }

        /// <summary>
        /// Parameterless constructor
        /// </summary>
        public WrappedDataType()
        {
            Data = default(TDataType);
        }

        /// <summary>
        /// A null wrapper throws NullReferenceException here instead of converting to
        /// default(TDataType).
        /// </summary>
        public static implicit operator TDataType(WrappedDataType<TDataType> value)
        {
            return value.Data;
        }

        /// <summary>
        /// Each conversion makes a new wrapper, so assigning a raw value replaces the wrapper
        /// instance rather than updating Data.
        /// </summary>
        public static implicit operator WrappedDataType<TDataType>(TDataType value)
        {
            return new WrappedDataType<TDataType> { Data = value };
        }

        #region IAutoReset Members
        /// <summary>
        /// Resets data to null or equivalent.
        /// </summary>
        public void Reset()
        {
            // Returns Data to the same value the constructor sets.
            Data = default(TDataType);
        }
		#endregion IAutoReset Members
    }
}
