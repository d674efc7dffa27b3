using System;
using System.Runtime.InteropServices;


using ValteMex.Licensing.Framework;


namespace ValteMex.Licensing.ipMonitor.COMWrapper
{
    /// <summary>
    /// Class represents product license wrapper object
    /// </summary>
    [ComVisible(true), 
    Guid("085AA333-C369-40f7-9843-BD9F1175B44F")
    ]
    public class ProductLicenseWrapper : IProductLicenseWrapper
    {
        private readonly IProductLicense license;

        /// <summary>
        /// Is used in VB6 to create object
        /// </summary>
        public ProductLicenseWrapper()
        {
        }

        /// <summary>
        /// used to create object whe is used only in this wrapper
        /// </summary>
        /// <param name="pl"></param>
        public ProductLicenseWrapper(IProductLicense pl)
        {
            // The wrapper depends on this license. Instances made with the parameterless
            // constructor leave it null, so every member throws until a license is supplied.
            this.license = pl;
        }


        /// <summary>
        /// Returns Lisence type
        /// </summary>
        public LicenseTypeWrapper LicenseType
        {
            get { return (LicenseTypeWrapper)license.LicenseType; }
        }


        /// <summary>
        /// Product Name
        /// </summary>
        public string ProductName
        {
            get { return license.ProductName; }
        }


        /// <summary>
        /// Product version
        /// </summary>
        public string ProductVersion
        {
            get { return license.ProductVersion; }
        }


        /// <summary>
        /// Returns Display name
        /// </summary>
        public string DisplayName
        {
            get { return license.DisplayName; }
        }

        /// <summary>
        /// Activation Key
        /// </summary>
        public string ActivationKey
        {
            get { return license.ActivationKey; }
        }

        /// <summary>
        /// Expiration date
        /// </summary>
        public DateTime Expiration
        {
            get { return license.Expiration; }
        }

        /// <summary>
        /// How many days left
        /// </summary>
        public int ExpirationDaysLeft
        {
            get { return license.ExpirationDaysLeft; }
        }

        /// <summary>
        /// is product upgradable
        /// </summary>
        public bool Upgradable
        {
            get { return license.Upgradable; }
        }


        /// <summary>
        /// Maintenance expiration date
        /// </summary>
        public DateTime MaintenanceExpiration
        {
            get { return license.MaintenanceExpiration; }
        }

        /// <summary>
        /// Returns object that wraps customed featrure
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        public LicenseFeatureWrapper GetFeature(string featureName)
        {                
            // A new feature wrapper is created on every call. It holds whatever GetFeature
            // returned, including null, and fails only when its values are read.
            return new LicenseFeatureWrapper(license.GetFeature(featureName));            
        }



        /// <summary>
        /// Function returns available and Max values for feature
        /// Use this function to transfer this feature into vb6, returns true if ok, other wise false        
        /// Return af GetFeature values in native types
        /// </summary>
        /// <param name="featureName"></param>
        /// <param name="Avail"></param>
        /// <param name="MaxVal"></param>
        /// <returns></returns>
        public bool GetFeatureHelper(string featureName, out int Avail, out int MaxVal)
        {
            // Both out values are zeroed first so the COM caller never receives uninitialised
            // values.
            Avail = 0;
            MaxVal = 0;

            LicenseFeatureWrapper wr = new LicenseFeatureWrapper(license.GetFeature(featureName)); 
            // A freshly constructed object is never null, so this always returns true. A missing
            // feature surfaces as an exception from the Available or MaxValue reads below.
            if (wr != null) 
            {
                Avail = wr.Available;
                MaxVal = wr.MaxValue;
                return true;
            }
            else
            {
                return false;
            }
        }

        public int CheckoutFeature(string featureName, int instances)
        {
            // The signed count is cast to ulong, so a negative count such as -1 becomes
            // 18446744073709551615. The result is truncated back to int with an unchecked cast.
            return (int)license.CheckoutFeature(featureName, (ulong)instances);
        }

        public int CheckinFeature(string featureName, int instances)
        {
            // The same conversions apply as for checkout. The count is reinterpreted as ulong and
            // the result is truncated to int.
            return (int)license.CheckinFeature(featureName, (ulong)instances);
        }
    }
}
