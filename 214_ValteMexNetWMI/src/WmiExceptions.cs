using System;
using System.Management;
using System.Runtime.InteropServices;

namespace ValteMex.Net.WMI
{
    /// <summary>
    /// A WMI query failed; InnerException holds the error of System.Management.
    /// </summary>
    [Serializable]
    public class WmiExceptionBase : Exception
    {
        public WmiExceptionBase(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The exception of the failure's kind: host not answering, no such namespace, no such
        /// class or property, access refused, or another error of the host's WMI.
        /// </summary>
        public static WmiExceptionBase From(string target, Exception ex)
        {
            var management = ex as ManagementException;
            if (ex is UnauthorizedAccessException || (management != null && management.ErrorCode == ManagementStatus.AccessDenied))
                return new WmiSecurityException(target, ex);
            if (management != null && management.ErrorCode == ManagementStatus.InvalidNamespace)
                return new WmiInvalidNamespaceException(target, ex);
            if (management != null && (management.ErrorCode == ManagementStatus.InvalidClass ||
                                       management.ErrorCode == ManagementStatus.InvalidQuery ||
                                       management.ErrorCode == ManagementStatus.NotFound))
                return new WmiInvalidFieldException(target, ex);
            if (ex is COMException)
                return new WmiHostNotRespondingException(target, ex);
            return new WmiResponseException(target, ex);
        }
    }

    [Serializable]
    public class WmiHostNotRespondingException : WmiExceptionBase
    {
        public WmiHostNotRespondingException(string target, Exception innerException)
            : base(string.Format("WMI host {0} does not respond", target), innerException)
        {
        }
    }

    [Serializable]
    public class WmiInvalidNamespaceException : WmiExceptionBase
    {
        public WmiInvalidNamespaceException(string target, Exception innerException)
            : base(string.Format("Invalid WMI namespace on {0}", target), innerException)
        {
        }
    }

    [Serializable]
    public class WmiInvalidFieldException : WmiExceptionBase
    {
        public WmiInvalidFieldException(string target, Exception innerException)
            : base(string.Format("Invalid WMI class or property on {0}", target), innerException)
        {
        }
    }

    [Serializable]
    public class WmiSecurityException : WmiExceptionBase
    {
        public WmiSecurityException(string target, Exception innerException)
            : base(string.Format("Access to WMI on {0} denied", target), innerException)
        {
        }
    }

    [Serializable]
    public class WmiResponseException : WmiExceptionBase
    {
        public WmiResponseException(string target, Exception innerException)
            : base(string.Format("WMI on {0} failed", target), innerException)
        {
        }
    }
}
