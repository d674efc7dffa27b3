namespace ValteMex.Pluggability.IoC
{
    /// <summary>
    /// Marks a class that the container keeps as one instance.
    /// </summary>
    public interface ISingletonService
    {
    }
}
