/*
 * Action outcome codes whose numbers equal the matching FacilityStatusEnum members.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
    public enum ActionExitCode
    {
        Up = 1,
        Critical = 2,
        Warning = 3,
        NotRunning = 30
    }
}
