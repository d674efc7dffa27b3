/*
 * Holds the assembly path of one plugin within an area.
 */
namespace ValteMex.Orion.Core.Common.Catalogs
{
    internal class Plugin
    {
        public string AssemblyPath { get; set; }
    }
}
