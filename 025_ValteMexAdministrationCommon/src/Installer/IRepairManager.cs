/*
 * Contract with one parameterless Repair operation that returns nothing.
 */
namespace ValteMex.Administration.Common.Installer
{
    public interface IRepairManager
    {
        void Repair();
    }
}
