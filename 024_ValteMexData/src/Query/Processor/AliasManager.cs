namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Hands out aliases made of a fixed prefix and a running number: T1, T2, ... A nested query
    /// shares its outer query's manager, so names stay unique across the whole statement.
    /// </summary>
    internal sealed class AliasManager
    {
        private readonly string prefix;
        private int counter;

        public AliasManager(string prefix)
        {
            this.prefix = prefix;
        }

        public string Next()
        {
            return prefix + (++counter);
        }
    }
}
