using System;

namespace ValteMex.Reporting
{

    /// <summary>
    /// [RR] Represents information in Cell available for Presenter to peek and manipulaate with.
    /// </summary>
    [ImplementByCoreOnly]
    public interface IDataPresenterValues
    {
        /// <summary>
        /// Number of values required by Presenter
        /// </summary>
        Int32 RequredValueCount { get; }
        /// <summary>
        /// Gets the original value of the cell
        /// </summary>
        Object OriginalValue { get; }
        /// <summary>
        /// Gets the transformed value of the cell. 
        /// This might be the same as the original if no transformation has been
        /// applied yet.
        /// </summary>
        Object TransformedValue { get; }
        /// <summary>
        /// Gets the ith required value.
        /// </summary>
        /// <param name="ord"></param>
        /// <returns></returns>
        Object GetRequiredValue(Int32 ord);

        /// <summary>
        /// Nullable, so null means the origin server is not known.
        /// </summary>
        Int32? ServerOriginID { get; }
    }
}
