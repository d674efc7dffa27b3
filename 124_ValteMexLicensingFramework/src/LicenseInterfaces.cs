// Interfaces that PublicAPI.cs names for the licence engine (ISWLicense, ILicenseRequest); nothing in this tree implements them.
namespace ValteMex.Licensing.Framework
{
    internal interface ILicenseCollection
    {
    }

    internal interface ILicenseRequestData
    {
    }
}
