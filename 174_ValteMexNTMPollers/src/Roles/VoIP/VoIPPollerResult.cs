using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Roles.VoIP
{
    /// <summary>
    /// This defines results that are sent back from the poller.
    /// If desired, you can construct them on the backend and expose them to the frontend via plugin pollercommunication.
    /// </summary>
    public class VoIPPollerResult : PollerResultBase
    {

    }
}
