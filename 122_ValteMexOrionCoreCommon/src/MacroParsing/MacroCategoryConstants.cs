namespace ValteMex.Orion.Core.Common.MacroParsing
{
    /// <summary>
    /// Provides constants for macro category
    /// </summary>
    public class MacroCategoryConstants
    {
        /// <summary>
        /// Default macro category. Macros without defined category will use this.
        /// </summary>
        public const string Default = "Default";

        /// <summary>
        /// Macros providing time.
        /// </summary>
        public const string Time = "Time";

        /// <summary>
        /// Macros providing Initial Alerting Settings.
        /// </summary>
        public const string InitialAlertingSettings = "InitialAlertingSettings";
    }
}
