/*
 * Carries the installation and licensing state of one module: whether it is installed, its
 * version, evaluation flag, days left, expiry flag and expiration time. The static factory builds
 * the placeholder returned when a module is absent, and ToString renders every field on one line
 * for logging.
 */
namespace ValteMex.Netflow.Common
{
    public class OrionModuleInfo
    {
        public bool IsInstalled { get; set; }

        public string ShortName { get; set; }

        public System.Version Version { get; set; }

        public int DaysRemaining { get; set; }

        public bool IsExpired { get; set; }

        public bool IsEval { get; set; }

        public System.DateTime Expiration { get; set; }

        /// <summary>
        /// The placeholder is not expired and has Expiration set to DateTime.MaxValue and Version
        /// 0.0, so only IsInstalled being false marks the module as unavailable.
        /// </summary>
        public static OrionModuleInfo CreateNotInstalledInfo(string shortProductName)
        {
            return new OrionModuleInfo
            {
                IsInstalled = false,
                ShortName = shortProductName,
                DaysRemaining = 0,
                Expiration = System.DateTime.MaxValue,
                IsExpired = false,
                IsEval = false,
                Version = new System.Version()
            };
        }

        /// <summary>
        /// Expiration uses the general short date/time format "g" of the current culture, since no
        /// format provider is passed.
        /// </summary>
        public override string ToString()
        {
            return string.Format("OrionModuleInfo data: ShortName=\"{0}\"; IsInstalled={1}; ", ShortName, IsInstalled) +
                   string.Format("Version=\"{0}\", DaysRemaining={1}, IsExpired={2}, ", Version, DaysRemaining, IsExpired) +
                   string.Format("IsEval={0}, Expiration={1:g}", IsEval, Expiration);
        }
    }
}
