/*
 * Type-keyed service lookup, plus a source that supplies such a lookup.
 */
namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface ILicenseServices
    {
        T GetService<T>() where T : class;
    }

    public interface ILicenseServicesSource
    {
        ILicenseServices Services();
    }
}
