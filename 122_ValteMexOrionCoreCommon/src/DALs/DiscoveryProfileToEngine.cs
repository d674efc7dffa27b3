/*
 * Pairs a discovery profile ID with an engine ID; both are fixed at construction.
 */
namespace ValteMex.Orion.Core.Common.DALs
{
    public class DiscoveryProfileToEngine
    {
        public int ProfileID { get; private set; }
        public int EngineID { get; private set; }

        public DiscoveryProfileToEngine(int profileID, int engineID)
        {
            ProfileID = profileID;
            EngineID = engineID;
        }
    }
}
