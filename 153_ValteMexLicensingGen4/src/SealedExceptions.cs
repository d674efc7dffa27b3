using System;
using System.Resources;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Properties;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4
{
    /// <summary>
    /// Resource manager that caches every resolved resource set per culture and falls back to
    /// manifest resources compiled into the assembly.
    /// </summary>
    internal class InternalResourceManager : ComponentResourceManager
    {
        private static readonly Log _log = new Log();

        private readonly Type _contextTypeInfo;

        private CultureInfo _neutralResourcesCulture;
        private readonly Dictionary<CultureInfo, ResourceSet> _resolved = new Dictionary<CultureInfo, ResourceSet>();

        private InternalResourceManager(Type t) : base(t)
        {
            _contextTypeInfo = t;
        }

        public InternalResourceManager(string type, Assembly assembly) : base(assembly.GetType(type))
        {
            _contextTypeInfo = assembly.GetType(type);
        }

        public ResourceSet GetBaseResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            return InternalGetResourceSet(culture, createIfNotExists, tryParents);
        }

        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists,
            bool tryParents)
        {
            // The cache is keyed by the requested culture, so a hit skips the UI-locale
            // substitution below.
            if (_resolved.TryGetValue(culture, out var rs)) return rs;

            // When parents may be tried, the requested culture is replaced by the suggested UI
            // thread locale, so the caller's culture is ignored in that case.
            if (tryParents)
            {
                culture = LocaleConfiguration.SuggestUiThreadLocale();
            }

            // Creation is suppressed here so that a missing set falls through to the manifest
            // lookup instead of being built empty.
            rs = base.InternalGetResourceSet(culture, createIfNotExists: false, tryParents: tryParents);
            if (rs != null)
            {
                _resolved[culture] = rs;
                return rs;
            }

            // Try to find given culture in resources that are compiled in the assembly
            if (_neutralResourcesCulture == null)
            {
                _neutralResourcesCulture = GetNeutralResourcesLanguage(MainAssembly);
            }

            // The neutral language's resources live in the file without a culture suffix, which is
            // why it maps to the invariant culture.
            if (_neutralResourcesCulture.Equals(culture)) {
                culture = CultureInfo.InvariantCulture;
            }

            var resourceFileName = GetResourceFileName(culture);
            _log.DebugFormat("Trying to find resource for {0}", resourceFileName);

            var stream = MainAssembly.GetManifestResourceStream(_contextTypeInfo, resourceFileName);

            if (stream == null)
            {
                _log.DebugFormat("Unable to load resource {0} ({1}) from {2}", resourceFileName, culture.ToString(),
                    MainAssembly.ToString());

                // Only one parent level is tried, and the invariant parent is skipped because it
                // was covered by the neutral-culture mapping above.
                var parentCulture = culture.Parent;
                if (!Equals(parentCulture, CultureInfo.InvariantCulture))
                {
                    resourceFileName = GetResourceFileName(parentCulture);
                    _log.DebugFormat("Trying to find resource for {0}", resourceFileName);
                    stream = MainAssembly.GetManifestResourceStream(_contextTypeInfo, resourceFileName);

                    if (stream == null)
                    {
                        _log.DebugFormat("Unable to load resource {0} ({1}) from {2}", resourceFileName,
                            parentCulture.ToString(),
                            MainAssembly.ToString());
                    }
                }
            }

            if (stream != null)
            {
                rs = new ResourceSet(stream);
                // Cached under the original culture even when the stream came from the parent, so
                // later lookups reuse it.
                _resolved[culture] = rs;
                return rs;
            }

            _log.Debug("Unable to load resource from assembly. Try default resource manager.");

            // Last resort goes through the public lookup with the parent culture and no parent
            // walking; a null result is cached too, so the lookup is not retried.
            rs = GetResourceSet(culture.Parent, createIfNotExists: createIfNotExists, tryParents: false);
            _resolved[culture] = rs;
            return rs;
        }
    }

    /// <summary>
    /// Generic LicenseFramework Exception.
    /// Contains detail information about the Error.
    /// </summary>
    [Serializable]
    public class LicenseFrameworkException : Exception
    {
        #region Members       

        /// <summary>
        /// Carried through serialization as an int under the key "code"; renumbering enum members
        /// breaks round-tripping of stored exceptions.
        /// </summary>
        public ErrorCode ErrorCode { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Marked as an error so that only serializers can call it; calling it from code fails to
        /// compile.
        /// </summary>
        [Obsolete("This is here for serialization purposes only.", true)]
        public LicenseFrameworkException()
        {
        }

        /// <summary>
        /// Creates a <see cref="LicenseFrameworkException"/> exception.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="code">Error code</param>
        public LicenseFrameworkException(string message, ErrorCode code) : base(message)
        {
            ErrorCode = code;
        }

        /// <summary>
        /// Creates a <see cref="LicenseFrameworkException"/> exception with an inner exception.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="code">Error code</param>
        /// <param name="innerException">Inner exception</param>
        public LicenseFrameworkException(string message, ErrorCode code, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = code;
        }

        #endregion

        #region Deserialization

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseFrameworkException" /> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
        protected LicenseFrameworkException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // A null info is tolerated here and leaves ErrorCode at its default.
            if (info != null)
            {
                ErrorCode = (ErrorCode)info.GetInt32("code");
            }
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info?.AddValue("code", (int)ErrorCode);
        }

        #endregion

        /// <summary>
        /// Returns a description of error code using current UI Language locale.
        /// </summary>
        /// <param name="code">The error code</param>
        /// <returns>A string containing the description</returns>
        public static string GetDescription(ErrorCode code)
        {
            // Resource keys follow the enum member name, e.g. ErrorCode_Foo; renaming a member
            // orphans its text.
            string key = $"ErrorCode_{code}";

            string description = Resources.ResourceManager.GetString(key, LocaleConfiguration.SuggestUiThreadLocale());

            // Falls back to the enum name when no localized text exists.
            return description ?? code.ToString();
        }
    }
}
