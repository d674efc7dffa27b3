/*
 * Contract for one upgrade step, executed through a parameterless Run that returns nothing.
 */
namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    public interface IOperation
    {
        void Run();
    }
}
