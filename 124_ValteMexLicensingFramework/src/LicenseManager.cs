using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.Marshalling;
using ValteMex.Licensing.Framework.OnlineOperations;
using ValteMex.Logging;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Provides all licensing based logic. 
    /// </summary>
    public class LicenseManager : ILicenseManagerGen3, ILicenseManager
    {
        static readonly Log     Log = new Log();
        /// <summary>
        /// Lazy defers loading the engine until the first call that reads Value, so constructing
        /// this class or calling GetInstance never loads it. If Load throws, the default Lazy mode
        /// caches that exception and every later call rethrows it until ResetInstance replaces the
        /// Lazy.
        /// </summary>
        static Lazy<dynamic>    _instance;

        /// <summary>
        /// The static constructor creates the first Lazy so _instance is never null when a method
        /// reads it.
        /// </summary>
        static LicenseManager()  { LicenseManager.ResetInstance(); }
        private static object Load() { return AssemblyLoader.Create().Orion.CreateInstance("ValteMex.Orion.Licensing.Emulation.Gen3AdapterLicenseManager"); }

        /// <summary>
        /// Each call returns a new wrapper, but all wrappers share the one static engine instance.
        /// </summary>
        public static ILicenseManagerGen3 GetInstance()
        {
            return new LicenseManager();
        }
        
        /// <summary>
        /// Replacing the Lazy makes the next call create a fresh engine object; callers already
        /// holding a wrapper also switch over, because the field is static.
        /// </summary>
        public static void ResetInstance()
        {
            _instance = new Lazy<dynamic>(LicenseManager.Load);
        }
                
        private static T Coerce<T>(object obj)
        {
            // A null result from the engine is passed on as null (or default for value types)
            // rather than serialized.
            if (obj == null)
            {
                if (Log.IsDebugEnabled)
                    Log.Debug($"ret: null");
                return default(T);
            }

            var ret = default(T);
            var debug = Log.IsDebugEnabled;
            using (var ms = new MemoryStream())
            {
                // The source type comes from the loaded engine and the target type is local, so
                // the object is copied by serializing it with its own contract and reading it back
                // with ProductLicense's contract. This only works while both contracts share names
                // and namespaces; a renamed member on either side silently reads back as its
                // default value.
                var src = new DataContractSerializer(obj.GetType());
                var dst = new DataContractSerializer(typeof(T));
                // CloseOutput is false so that disposing the writer leaves the MemoryStream open
                // for the read back and for the debug dump.
                var settings = new XmlWriterSettings() { Encoding = Encoding.UTF8, CloseOutput = false };
                // Indentation is applied only when debug logging is on, so the logged XML is
                // readable; it does not change what ReadObject produces.
                if (debug)
                {
                    settings.Indent = true;
                    settings.IndentChars = " ";
                    settings.NewLineChars = "\r\n";
                }
                // The writer must be disposed before the stream is rewound, because disposing
                // flushes buffered XML into the stream; reading earlier could see a truncated
                // document.
                using (var xw = XmlWriter.Create(ms, settings)) src.WriteObject(xw, obj);
                ms.Seek(0, SeekOrigin.Begin);
                ret = (T)dst.ReadObject(ms);
                if (debug)
                {
                    // ReadObject leaves the position at the end of the stream, so it is rewound
                    // again before the same bytes are logged.
                    ms.Seek(0, SeekOrigin.Begin);
                    // leaveOpen keeps the outer using block as the only owner that disposes the
                    // stream.
                    using (var sr = new StreamReader(ms, Encoding.UTF8, true, 4096, leaveOpen:true))
                    {
                        Log.Debug($"ret: {sr.ReadToEnd()}");
                    }
                }
            }
            return ret;
        }
                
        /// <summary>
        /// Gets the product license.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="interactive">True if interactive mode is used instead of automatic.</param>
        /// <param name="productRtmDate">The product Rtm date.</param>
        /// <returns>The license obtained from the E3 licensing engine.</returns>
        public IProductLicense GetLicense(string productName, string productVersion, bool interactive, DateTime productRtmDate)
        {
            if (Log.IsDebugEnabled)
                Log.Debug($"{nameof(GetLicense)}({productName}, {productVersion}, {interactive}, {productRtmDate})");
            
            try
            {
                // The engine is called through dynamic, so a method name or argument mismatch
                // shows up only at run time as a binder exception, which is logged and rethrown
                // here.
                dynamic ret = _instance.Value.GetLicense(productName, productVersion, interactive, productRtmDate);
                return Coerce<ProductLicense>(ret);
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown unchanged so callers still see the original
                // exception and stack.
                Log.Error($"Exception seen by Shim.", ex);
                throw;
            }
        }
                
        /// <summary>
        /// Convenience method for getting all licenses regardless of whether or not a particular
        /// version actually provides a valid license or not. This can
        /// be useful if you are querying product features which are not version specific.
        /// </summary>
        /// <returns></returns>
        public IProductLicense[] GetLicenses()
        {
            if (Log.IsDebugEnabled)
                Log.Debug($"GetLicenses()");

            try
            {
                dynamic ret = _instance.Value.GetLicenses();
                // Arrays are copied as a whole; the engine's element type must serialize to the
                // same contract as ProductLicense for the array to read back.
                return Coerce<ProductLicense[]>(ret);
            }
            catch (Exception ex)
            {
                Log.Error($"Exception seen by Shim.", ex);
                throw;
            }
        }
                        
        /// <summary>
        /// Gets all licenses that are active for installed products of this licensing framework in the update window.
        /// </summary>
        /// <param name="newestVersionOnly">True if only the newest version of a product should be returned.</param>
        /// <returns>Array of active licenses.</returns>
        public IProductLicense[] GetActiveLicenses(bool newestVersionOnly)
        {
            if (Log.IsDebugEnabled)
                Log.Debug($"{nameof(GetActiveLicenses)}({newestVersionOnly})");

            try
            {
                dynamic ret = _instance.Value.GetActiveLicenses(newestVersionOnly);
                return Coerce<ProductLicense[]>(ret);
            }
            catch (Exception ex)
            {
                Log.Error($"Exception seen by Shim.", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the product license without an update window.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productVersion">Version of the product.</param>
        /// <param name="productVersionSpecification">The product version specification.</param>
        /// <param name="licenseVersion">Version of the license.</param>
        /// <param name="productRtmDate">The product Rtm date.</param>
        /// <param name="interactive">True if the license manager is running interactively with the user (used for OnlineLicenseCheckFailed)</param>
        /// <param name="forceOnlineCheck">True if must be online checked against the server.</param>
        /// <returns>
        /// Returns a license for the product specified or a community license. 
        /// If the community license product modules indicates that evaluation mode is allowed, an 
        /// evaluation product license with that name is returned if it matches the other parameters.
        /// </returns>
        public IProductLicense GetLicense(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck)
        {
            if (Log.IsDebugEnabled)
                Log.Debug($"{nameof(GetLicense)}({productName},{productVersion}, {productVersionSpecification}, {licenseVersion}, {productRtmDate}, {interactive}, {forceOnlineCheck})");
            
            try
            {
                dynamic ret = _instance.Value.GetLicense(productName, productVersion, productVersionSpecification, licenseVersion, productRtmDate, interactive, forceOnlineCheck);
                return Coerce<ProductLicense>(ret);
            }
            catch (Exception ex)
            {
                Log.Error($"Exception seen by Shim.", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the product licenses without an update window.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productVersion">Version of the product.</param>
        /// <param name="productVersionSpecification">The product version specification.</param>
        /// <param name="licenseVersion">Version of the license.</param>
        /// <param name="productRtmDate">The product Rtm date.</param>
        /// <param name="interactive">True if the license manager is running interactively with the user (used for OnlineLicenseCheckFailed)</param>
        /// <param name="forceOnlineCheck">True if must be online checked against the server.</param>
        /// <returns>
        /// Returns array of all product licenses with specified name, version and product version specification.
        /// </returns>
        public IProductLicense[] GetLicenses(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck)
        {
            if (Log.IsDebugEnabled)
                Log.Debug($"{nameof(GetLicenses)}({productName},{productVersion}, {productVersionSpecification}, {licenseVersion}, {productRtmDate}, {interactive}, {forceOnlineCheck})");
            
            try
            {
                dynamic ret = _instance.Value.GetLicenses(productName, productVersion, productVersionSpecification, licenseVersion, productRtmDate, interactive, forceOnlineCheck);
                return Coerce<ProductLicense[]>(ret);
            }
            catch (Exception ex)
            {
                Log.Error($"Exception seen by Shim.", ex);
                throw;
            }
        }

        /// <summary>
        /// NOOP
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="handler">The handler for the specified product's agent to treat license update.</param>
        public void RegisterOnlineLicenseUpdateHandler(string productName, LicenseUpdateHandler handler)
        {}

        /// <summary>
        /// NOOP
        /// </summary>
        public void SyncLicenses()
        { }
        
        /// <summary>
        /// Activation is done through the agent's aggregate license form, NOOP in TDM.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="licenseVersion">Version of the license.</param>
        /// <param name="topMost">if set to <c>true</c> license agrement is shon top most.</param>
        /// <returns></returns>
        public bool RequestRegistrationContactInfo(string productName, int licenseVersion, bool topMost)
        {
            // Always false, since registration is not handled by this adapter.
            return false;
        }

       
        /// <summary>
        /// Activation is done through the agent's aggregate license form, NOOP in TDM 
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="isRenew">True if renewal, false if upgrade URL.</param>
        /// <returns>Null always in TDM.</returns>
        public string GetURLToRenewOrUpgaredeLicense(string productName, bool isRenew)
        {
            return null;
        }
        
        /// <summary>
        /// Gets the offline activation string.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="version">Version of the product license.</param>
        /// <returns>Offline activation string.</returns>
        public string GetOfflineActivationString(string productName, uint version)
        {
            try
            {
                // The cast requires the engine to return a string or null; any other type throws
                // and is logged like the lookups.
                return (string)_instance.Value.GetOfflineActivationString(productName, version);
            }
            catch (Exception ex)
            {
                Log.Error($"Exception seen by Shim.", ex);
                throw;
            }
        }

        /// <summary>
        /// Unlike the other forwarders this call is not logged on failure, and the result must be
        /// unboxable to long.
        /// </summary>
        public long GetInternalStateHint()
        {
            return (long)_instance.Value.GetInternalStateHint();
        }

        #region NOT SUPPORTED BY EMULATION LAYER

        /// <summary>
        /// Handlers added here are discarded, so subscribers are never called.
        /// </summary>
        public event EventHandler<LicenseCheckFailedEventArgs> OnlineLicenseCheckFailed { add { } remove { } }

        /// <summary>
        /// Calling any member in this region throws NotSupportedException; the Obsolete attribute
        /// only raises a compile-time warning.
        /// </summary>
        [Obsolete("Not implemented in Core yet — This always throws an exception!")]
        public SyncLicensesAsyncResult BeginSyncLicenses(AsyncCallback callback) { throw new NotSupportedException(); }

        [Obsolete("Not implemented in Core yet — This always throws an exception!")]
        public void EndSyncLicenses(SyncLicensesAsyncResult asyncResult) { throw new NotSupportedException(); }

        [Obsolete("Not implemented in Core yet — This always throws an exception!")]
        public void StoreLicense(string appName, string appVersion, LicenseType type, byte[] licenseBytes) { throw new NotSupportedException(); }

        [Obsolete("Not implemented in Core yet — This always throws an exception!")]
        public bool RemoveLicense(string appName, string appVersion, uint licenseFamilyId) { throw new NotSupportedException(); }

        [Obsolete("Not implemented in Core yet — This always throws an exception!")]
        public bool RemoveLicense(string appName, int licenseVersion, uint licenseFamilyId) { throw new NotSupportedException(); }

        #endregion
    }
}
