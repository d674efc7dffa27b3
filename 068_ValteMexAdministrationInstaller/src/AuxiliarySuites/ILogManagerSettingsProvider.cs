/*
 * Contract whose only member, AnySyslogTraps, answers with a plain boolean.
 */
namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public interface ILogManagerSettingsProvider
    {
        bool AnySyslogTraps();
    }
}
