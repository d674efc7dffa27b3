// Request/response types of the licensing web service (LARW), written from the members the client code uses.
using System;
using System.Xml.Serialization;

namespace ValteMex.Licensing.Framework.LARW
{
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseActivationRequest
    {
        public string activationKey;
        public string company;
        public string computerName;
        public string emailAddress;
        public string name;
        public string logon;
        public string owner;
        public string phoneNumber;
        public string machineInfo;
        public string volume;
        public string volumeSerialNumber;
        public string windows;
        public string winVer;
        public string servicePack;
        public string productName;
        public string productVersion;
        public DateTime productRtmDate;
        public bool productRtmDateSpecified;
        public byte licenseInterfaceRevision;
        public bool licenseInterfaceRevisionSpecified;
        public bool supportsMultipleFiles;
        public bool supportsMultipleFilesSpecified;
        public string[] activeActivationKeys;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseActivationResponse
    {
        public ActivationResultValues activationResult;
        public string message;
        public string licenseData;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseResetRequest
    {
        public SWLicense[] licenses;
        public string password;
        public string customerId;
        public bool supportsMultipleFiles;
        public bool supportsMultipleFilesSpecified;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseResetResult
    {
        public string productName;
        public string productVersion;
        public string uniqueIdToken1;
        public string uniqueIdToken2;
        public ResetResultValues resetResult;
        public string message;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class SWLicense
    {
        public LicenseTypes licenseType;
        public string productName;
        public string productVersion;
        public string uniqueIdToken1;
        public string uniqueIdToken2;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class SWLicenseGen3
    {
        public LicenseTypes licenseType;
        public string productName;
        public string productVersion;
        public string uniqueIdToken1;
        public string uniqueIdToken2;
        public int multiActivationRowId;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseActivationGen3Request
    {
        public string activationKey;
        public string company;
        public string computerName;
        public string emailAddress;
        public string name;
        public string logon;
        public string owner;
        public string phoneNumber;
        public string machineInfo;
        public string volume;
        public string volumeSerialNumber;
        public string windows;
        public string winVer;
        public string servicePack;
        public string productName;
        public string productVersion;
        public DateTime productRtmDate;
        public bool productRtmDateSpecified;
        public byte licenseInterfaceRevision;
        public bool licenseInterfaceRevisionSpecified;
        public bool supportsMultipleFiles;
        public bool supportsMultipleFilesSpecified;
        public string[] activeActivationKeys;
        public string previousMachineId;
        public int licenseVersion;
        public string installedProductVersion;
        public string installedProductVersionSpecification;
        public int amountToActivate;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseActivationGen3Response : LicenseActivationResponse
    {
        public string friendlyName;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseResetGen3Request
    {
        public SWLicense[] licenses;
        public SWLicenseGen3[] gen3licenses;
        public string password;
        public string customerId;
        public bool supportsMultipleFiles;
        public bool supportsMultipleFilesSpecified;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseResetGen3Result : LicenseResetResult
    {
        public int multiActivationRowId;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseResetGen3Response
    {
        public string message;
        public LicenseResetGen3Result[] resetResults;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseStatusGen3Request
    {
        public LicenseStatusGen3RequestLicenseDescription[] LicenseDescriptions;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseStatusGen3RequestLicenseDescription
    {
        public string ActivationKey;
        public string InstalledProductName;
        public string InstalledProductVersion;
        public string InstalledProductVersionSpecification;
        public int LicenseVersion;
        public string MachineID;
        public DateTime RTMDate;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseStatusGen3Response
    {
        public LicenseStatusGen3ResponseLicenseStatus[] Statuses;
        public int LicenseCheckFrequencyOverrideH;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseStatusGen3ResponseLicenseStatus
    {
        public string ActivationKey;
        public LicenseStatus Status;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseDetailGen3Request
    {
        public string ActivationKey;
        public string MachineId;
        public int RequiredLicenseVersion;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseDetailGen3Response
    {
        public string LicenseData;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class UpdateContactDetailsGen3Request
    {
        public string ActivationKey;
        public string MachineId;
        public string ContactName;
        public string ContactEmail;
        public string ContactPhone;
    }

    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class UpdateContactDetailsGen3Response
    {
        public bool Succeeded;
    }


    public class ResetLicensesGen3CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal ResetLicensesGen3CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public LicenseResetGen3Response Result { get { RaiseExceptionIfNecessary(); return (LicenseResetGen3Response)results[0]; } }
    }

    public class CheckLicenseStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal CheckLicenseStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public LicenseStatusGen3Response Result { get { RaiseExceptionIfNecessary(); return (LicenseStatusGen3Response)results[0]; } }
    }

    public class GetLicenseDetailsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetLicenseDetailsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public LicenseDetailGen3Response Result { get { RaiseExceptionIfNecessary(); return (LicenseDetailGen3Response)results[0]; } }
    }

    public class UpdateRegistrationContactDetailsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal UpdateRegistrationContactDetailsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public UpdateContactDetailsGen3Response Result { get { RaiseExceptionIfNecessary(); return (UpdateContactDetailsGen3Response)results[0]; } }
    }
}
