/*
 * Abstracts a process module, exposing only its file name.
 */
namespace ValteMex.Administration.Utils.System
{
    public interface IProcessModule
    {
        string FileName { get; }
    }
}
