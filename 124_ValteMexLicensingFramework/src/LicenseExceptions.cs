// Exceptions the LicenseManager throws while it looks for a licence of one type.
using System;
using System.Linq;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// No licence of the named type was found.
    /// </summary>
    [Serializable]
    public class LicenseNotFoundException : ValteMexLicensingException
    {
        public LicenseNotFoundException(string licenseType)
            : base(string.Format("No {0} license found.", licenseType), ErrorCode.LicenseNotFound)
        {
            LicenseTypeName = licenseType;
        }

        public string LicenseTypeName { get; private set; }
    }

    /// <summary>
    /// Evaluation licences (or evaluation extensions) were found but none is valid any more.
    /// </summary>
    [Serializable]
    public class EvaluationExpiredException : ValteMexLicensingException
    {
        internal EvaluationExpiredException(ILicense[] licenses)
            : base("Evaluation expired.", ErrorCode.EvalExpired)
        {
            IsExtension = licenses != null && licenses.Any(l => l.LicenseType == LicenseType.EvalExtension);
        }

        /// <summary>
        /// True when the expired licences are evaluation extensions.
        /// </summary>
        public bool IsExtension { get; private set; }
    }
}
