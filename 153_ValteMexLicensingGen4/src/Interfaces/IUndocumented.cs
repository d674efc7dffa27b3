namespace ValteMex.Licensing.Gen4.Interfaces
{
    /// <summary>
    /// Provides a general purpose, limited access to named undocumented features the license service tests or exposes
    /// via licensing service configuration.
    /// On earlier releases the underlying named value may be ignored.
    /// </summary>
    public interface IUndocumented
    {
        /// <summary>
        /// Sets the current named undocumented value.
        /// </summary>
        /// <typeparam name="T">Ultimate type stored. The value accepted depends upon the consumer of the named value.</typeparam>
        /// <param name="name">Name of the toggle, setting or value.</param>
        /// <param name="value">New value.</param>
        /// <returns>True if the value was consumed by a known consumer.</returns>
        bool Set<T>(string name, T value);

        /// <summary>
        /// Gets the value named by the argument.
        /// </summary>
        /// <typeparam name="T">Data type stored. If you don't know, you shouldn't ask.</typeparam>
        /// <param name="name">Name of the toggle, setting or value.</param>
        /// <returns>The cast value or an uncaught cast exception.</returns>
        T Get<T>(string name);
    }
}
