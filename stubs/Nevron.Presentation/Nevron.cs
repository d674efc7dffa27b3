// Stands in for the Nevron core (Nevron.Presentation): licence registration and the list type.
// The stand-in checks no key; it only keeps the licence that the program sets.
using System.Collections;

namespace Nevron
{
    public class NLicense
    {
        public NLicense(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }

    public class NLicenseManager
    {
        public static readonly NLicenseManager Instance = new NLicenseManager();

        public NLicense License { get; private set; }

        public bool LockLicense { get; set; }

        public void SetLicense(NLicense license)
        {
            License = license;
        }
    }
}

namespace Nevron.Collections
{
    public class NList : ArrayList
    {
    }
}
