/*
 * Enumerates six reasons for a pool member failure, numbered zero through five.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
    public enum ReasonOfPoolMemberFail
    {
        ResourceFail = 0,
        FacilityFail = 1,
        NotResponding = 2,
        SuicideRule = 3,
        Switchover = 4,
        Failback = 5
    }
}
