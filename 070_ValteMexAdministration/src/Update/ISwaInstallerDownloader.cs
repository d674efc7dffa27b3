/*
 * Declares a single parameterless download that returns its result as a string.
 */
namespace ValteMex.Administration.Update
{
    public interface ISwaInstallerDownloader
    {
        string Download();
    }
}
