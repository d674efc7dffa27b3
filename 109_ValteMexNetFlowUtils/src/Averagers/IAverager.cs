namespace ValteMex.Netflow.Utils.Averagers
{
    /// <summary>
    /// Interface for the actual averaging of values.
    /// </summary>
    /// <typeparam name="T">
    /// The data which will be averaged.
    /// </typeparam>
    public interface IAverager<T>
    {
        /// <summary>
        /// Add <paramref name="a"/> and <paramref name="b"/> together.
        /// </summary>
        /// <param name="a">
        /// The item to add to <paramref name="b"/>.
        /// </param>
        /// <param name="b">
        /// The item to be added to.
        /// </param>
        T Add(T a, T b);
        /// <summary>
        /// Subtract <paramref name="b"/> from <paramref name="a"/>.
        /// </summary>
        /// <param name="a">
        /// The base item to be subtracted from.
        /// </param>
        /// <param name="b">
        /// The item to subtract from <paramref name="a"/>.
        /// </param>
        T Subtract(T a, T b);
        /// <summary>
        /// Divide <paramref name="dividend"/> by <paramref name="divisor"/>.
        /// </summary>
        /// <param name="dividend">
        /// The object to divide.
        /// </param>
        /// <param name="divisor">
        /// The value to divide it by.
        /// </param>
        /// <returns>
        /// The object divided by the value.
        /// </returns>
        T Divide(T dividend, int divisor);
    }
}
