/*
 * Runs a silent repair and returns an integer status to the caller.
 */
namespace ValteMex.Administration.Installer.Silent
{
    public interface ISilentRepairRunner
    {
        int Repair();
    }
}
