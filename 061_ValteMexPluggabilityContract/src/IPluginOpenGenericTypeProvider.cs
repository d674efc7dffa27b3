namespace ValteMex.Pluggability.Contract
{
    /// <summary>
    /// A plugin type provider whose plugin types are the types closing an open generic type
    /// (e.g. implementations of IEnumerable&lt;string&gt; for IEnumerable&lt;&gt;), found in the
    /// plugin assemblies of a folder.
    /// </summary>
    public interface IPluginOpenGenericTypeProvider : IPluginTypeProvider
    {
        /// <summary>
        /// The path to the plugins with which the implementation is initialized.
        /// </summary>
        string PathToPlugins { get; }
    }
}
