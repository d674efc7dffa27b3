namespace ValteMex.Orion.Core.Common.i18n.WebConsoleLanguage
{
    /// <summary>
    /// The detector asked last, when no other detector plug-in suggests a locale.
    /// </summary>
    public interface IDefaultDetector : IDetectorPlugin
    {
    }
}
