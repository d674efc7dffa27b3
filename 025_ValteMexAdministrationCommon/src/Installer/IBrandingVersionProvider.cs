/*
 * Contract that supplies the branding version as a string.
 */
namespace ValteMex.Administration.Common.Installer
{
    public interface IBrandingVersionProvider
    {
        string GetBrandingVersion();
    }
}
