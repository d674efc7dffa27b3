namespace ValteMex.Orion.Feature.Client.Utils
{
    using System.Collections.Generic;

    /// <summary>
    /// A set that callers only query; ReadOnlySet&lt;T&gt; throws on every mutator.
    /// </summary>
    public interface IReadOnlySet<T> : ISet<T>, IReadOnlyCollection<T>
    {
    }
}
