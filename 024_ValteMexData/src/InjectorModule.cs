using SimpleInjector;

namespace ValteMex.Data
{
    /// <summary>
    /// Base class for smaller modularized parts of the unified dependency injection module for easier registration of all the dependencies.
    /// </summary>
    public abstract class InjectorModule
    {
        /// <summary>
        /// Registers this module's dependencies into the shared container.
        /// </summary>
        public abstract void Load(Container container);
    }
}
