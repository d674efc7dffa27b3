/*
 * Reports a single PackageType value, which may combine several flag bits.
 */
namespace ValteMex.JobEngine
{
    public interface IOrionPackageTypeProvider
    {
        PackageType GetPackageType();
    }
}
