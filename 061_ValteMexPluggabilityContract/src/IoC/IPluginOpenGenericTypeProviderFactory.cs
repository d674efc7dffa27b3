namespace ValteMex.Pluggability.Contract.IoC
{
    /// <summary>
    /// An interface used by implementors of <see cref="IPluginOpenGenericTypeProvider"/> to 
    /// create instances of the implemented type.
    /// </summary>
    public interface IPluginOpenGenericTypeProviderFactory
    {
        /// <summary>
        /// Creates an IPluginOpenGenericTypeProvider for use by dependency injection.
        /// </summary>
        IPluginOpenGenericTypeProvider Create();
    }
}
