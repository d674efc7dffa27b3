/*
 * Holds a provider's system identifier, "." unless a subclass sets it, and a locality flag that is
 * always true here.
 */
namespace ValteMex.Data.Query
{
    public class DataProviderInfo
    {
        private string identifier = ".";
        public virtual string SystemIdentifier { get { return identifier; } protected set { identifier = value; } }
        public virtual bool IsLocal { get { return true; } }
    }
}
