namespace ValteMex.SharedCommunication.Contracts.Utils
{
    /// <summary>
    /// Tells whether this process may create objects seen by every user of the machine, or only
    /// its own user's.
    /// </summary>
    public interface IKernelObjectsPrivilegesChecker
    {
        bool CanCreateGlobalObjects();
    }
}
