using System;
using System.Runtime.InteropServices;

using ValteMex.Licensing.Framework;

namespace ValteMex.Licensing.ipMonitor.COMWrapper
{
    /// <summary>
    /// Represents interface for wraping license features
    /// </summary>
    [
        Guid("4B445D42-4C63-47ae-A134-DEF19974ECB0"), 
        ComVisible(true)
    ]
    interface ILicenseFeatureWrapper
    {
        int Available { get;}
        int MaxValue { get;}
        string Name  { get;}
        
    }

    /// <summary>
    /// Class encapsulates funcionality of feature license framework
    /// </summary>
    [
    ComVisible(true), 
    Guid("72FD6C57-64A0-40f3-B570-3285BAB8A877")
    ]
    public class LicenseFeatureWrapper : ILicenseFeatureWrapper
    {
        private readonly LicenseFeature feature;

        /// <summary>
        /// Used when creating object from VB6
        /// </summary>
        public LicenseFeatureWrapper()
        {
        }

        /// <summary>
        /// Wraps the given license feature
        /// </summary>
        /// <param name="feature"></param>
        public LicenseFeatureWrapper(LicenseFeature feature)
        {
            this.feature = feature;
        }

        /// <summary>
        /// Maximum Value
        /// </summary>
        public int MaxValue
        {
            get
            {
                // This is an unchecked narrowing cast: values above int.MaxValue wrap to negative
                // numbers instead of throwing. It also throws if the wrapper was built without a
                // feature.
                return (int)feature.MaxValue;
            }
        }


        /// <summary>
        /// Returns Name of the feature
        /// </summary>
        public string Name
        {
            get { return feature.Name; }
        }



        /// <summary>
        /// Returns available vlues
        /// </summary>
        public int Available
        {
            get
            {
                // The same unchecked narrowing applies as for MaxValue, so large availability
                // counts can appear negative to COM callers.
                return (int)feature.Available;
            }
        }
    }
}
