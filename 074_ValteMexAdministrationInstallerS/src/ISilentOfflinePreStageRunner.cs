/*
 * Declares a single-method contract whose PreStage call returns an integer.
 */
namespace ValteMex.Administration.Installer.Silent
{
    public interface ISilentOfflinePreStageRunner
    {
        int PreStage();
    }
}
