/*
 * Defines an enum with two values, Link and File.
 */
namespace ValteMex.Orion.Core.Common.Models
{

    public enum SiteMapType
    {
        Link, 
        File
    }
}
