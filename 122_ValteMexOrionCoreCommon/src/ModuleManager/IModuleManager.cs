/*
 * Answers whether a module with the given name is present.
 */
namespace ValteMex.Orion.Core.Common.ModuleManager
{
    public interface IModuleManager
    {
        bool IsThereModule(string moduleName);
    }
}
