namespace ValteMex.Pluggability.Contract.IoC
{
    /// <summary>
    /// An interface used by implementors of <see cref="IFileSourcedPluginInfo" /> to create instances of the
    /// implemented type.  
    /// </summary>
    public interface IFileSourcedPluginInfoFactory
    {
        /// <summary>
        /// Create an object that implements <see cref="IFileSourcedPluginInfo" />.
        /// </summary>
        IFileSourcedPluginInfo Create();
    }
}
