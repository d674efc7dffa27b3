/*
 * Creates admin plugins and exposes the factory's Name and RequiresOrion flag.
 */
namespace ValteMex.Administration.Host
{
    internal interface IAdminPluginFactory
    {
        string Name { get; }
        bool RequiresOrion { get; }

        IAdminPlugin Create();
    }
}
