using System;
using System.Runtime.InteropServices;


namespace ValteMex.Licensing.ipMonitor.COMWrapper
{
    /// <summary>
    /// License stored at host
    /// </summary>
    [ComVisible(true), 
    Guid("E12C49B8-4523-461f-8ABC-8BC3D2AD9827")
    ]
    public interface IProductLicenseWrapper
    {


        /// <summary>
        /// Returns License type
        /// </summary>
        LicenseTypeWrapper LicenseType { get; }

        /// <summary>
        /// Returns Product Name
        /// </summary>
        string ProductName { get; }


        /// <summary>
        /// Returns product version
        /// </summary>
        string ProductVersion { get; }


        /// <summary>
        /// Returns Display Name
        /// </summary>
        string DisplayName { get; }


        /// <summary>
        /// Returns Activation Key
        /// </summary>
        string ActivationKey { get; }


        /// <summary>
        /// Returns expirationd date
        /// </summary>
        DateTime Expiration { get; }


        /// <summary>
        /// How many days left
        /// </summary>
        int ExpirationDaysLeft { get; }

        /// <summary>
        /// Is upgradable
        /// </summary>
        bool Upgradable { get; }


        /// <summary>
        /// Maintenance expiration
        /// </summary>
        DateTime MaintenanceExpiration { get; }

        /// <summary>
        /// Function returns product license resourece based on feature name
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        LicenseFeatureWrapper GetFeature(string featureName);


        /// <summary>
        /// Function allows to use available feature id out param
        /// Returns true, if ok otherwise false
        /// </summary>
        /// <param name="featureName"></param>
        /// <param name="Avail"></param>
        /// <param name="MaxVal"></param>
        /// <returns></returns>
        bool GetFeatureHelper(string featureName, out int Avail, out int MaxVal);

        /// <summary>
        /// This returns the library's checkout result narrowed to int. The instance count must be
        /// non-negative, because the implementation converts it to ulong.
        /// </summary>
        int CheckoutFeature(string featureName, int instances);

        /// <summary>
        /// This is the reverse of CheckoutFeature and follows the same rules: a non-negative count
        /// in, and an int-narrowed result out.
        /// </summary>
        int CheckinFeature(string featureName, int instances);
    }
}
