/*
 * The two kinds of change a DirectoryUpdateEventArgs reports.
 */
namespace ValteMex.ServiceDirectory.Contract
{
    public enum DirectoryUpdateType
    {
        ServiceRegister,
        ServiceUnRegister
    }
}
