/*
 * Holds one detected condition's title and message, classed by InfoType as either a Warning or a
 * Blocker.
 */
namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    internal class WarningOrBlockerInfo
    {
        public enum InfoTypeEnum
        {
            Warning,
            Blocker
        }

        public InfoTypeEnum InfoType { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
