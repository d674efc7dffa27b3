namespace ValteMex.InformationService.Addons
{
    /// <summary>
    /// Injection point for addons to gain more usefull references.
    /// </summary>
    public interface IExecutionContext
    {
        /// <summary>
        /// Extensions ask by type only; creation and lifetime stay with the host.
        /// </summary>
        T GetComponent<T>();
    }
}
