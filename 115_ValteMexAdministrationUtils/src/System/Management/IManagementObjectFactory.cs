namespace ValteMex.Administration.Utils.System.Management
{
    /// <summary>
    /// Factory to create new management object instance.
    /// </summary>
    public interface IManagementObjectFactory
    {
        /// <summary>
        /// Creates new instance <see cref="IManagementObject"/>.
        /// </summary>
        /// <param name="path">The WMI object path.</param>
        /// <returns></returns>
        IManagementObject Create(string path);
    }
}
