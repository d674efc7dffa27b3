namespace ValteMex.Pluggability.IoC
{
    /// <summary>
    /// Marks a class that the container hands out as a new instance on each resolve.
    /// </summary>
    public interface IInstanceService
    {
    }
}
