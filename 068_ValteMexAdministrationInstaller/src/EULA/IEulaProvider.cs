/*
 * Contract that returns EULA text for a requested culture.
 */
using System.Globalization;

namespace ValteMex.Administration.Installer.EULA
{
    public interface IEulaProvider
    {
        string GetEula(CultureInfo cultureInfo);
    }
}
