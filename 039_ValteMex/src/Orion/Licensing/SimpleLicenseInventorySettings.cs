/*
 * Keeps the two inventory flags in memory, both starting false, and logs each actual change at
 * debug level.
 */
using ValteMex.Logging;

namespace ValteMex.Orion.Licensing
{
    public class SimpleLicenseInventorySettings :
        ILicenseInventorySettings
    {
        private static readonly Log Log = new Log();
        
        private bool _displayUninstalledProductEvaluations;
        public bool DisplayUninstalledProductEvaluations
        {
            get
            {
                return _displayUninstalledProductEvaluations;
            }

            set
            {
                // Assigning the current value returns early, so repeated assignments write no log
                // entry; only real transitions are logged, before the new value is stored.
                if (value == _displayUninstalledProductEvaluations)
                {
                    return;
                }

                Log.Debug($"'{nameof(DisplayUninstalledProductEvaluations)}' is {value}");
                _displayUninstalledProductEvaluations = value;
            }
        }

        private bool _displayNonOrionProductLicenses;
        public bool DisplayNonOrionProductLicenses
        {
            get
            {
                return _displayNonOrionProductLicenses;
            }

            set
            {
                // Same early return as the other flag: only a real change is logged and stored.
                if (value == _displayNonOrionProductLicenses)
                {
                    return;
                }

                Log.Debug($"'{nameof(DisplayNonOrionProductLicenses)}' is {value}");
                _displayNonOrionProductLicenses = value;
            }
        }
    }
}
