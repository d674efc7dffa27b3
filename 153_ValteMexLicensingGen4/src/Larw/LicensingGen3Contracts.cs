using System;
using System.Runtime.Serialization;

namespace ValteMex.Licensing.Gen4.Larw
{
    [DataContract(Name = "ActivationResultValues", Namespace = "http://www.valtemex.com/2012/licensing")]
    internal enum ActivationResultValues
    {
        [EnumMember] Success = 0,
        [EnumMember] Failure = 1,
    }

    [DataContract(Name = "ResetResultValues", Namespace = "http://www.valtemex.com/2012/licensing")]
    internal enum ResetResultValues
    {
        [EnumMember] Success = 0,
        [EnumMember] Failure = 1,
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseActivationGen3Request
    {
        [DataMember] public string activationKey { get; set; }
        [DataMember] public string company { get; set; }
        [DataMember] public string computerName { get; set; }
        [DataMember] public string emailAddress { get; set; }
        [DataMember] public string name { get; set; }
        [DataMember] public string logon { get; set; }
        [DataMember] public string owner { get; set; }
        [DataMember] public string phoneNumber { get; set; }
        [DataMember] public string machineInfo { get; set; }
        [DataMember] public string previousMachineId { get; set; }
        [DataMember] public string volume { get; set; }
        [DataMember] public string volumeSerialNumber { get; set; }
        [DataMember] public string windows { get; set; }
        [DataMember] public string winVer { get; set; }
        [DataMember] public string servicePack { get; set; }
        [DataMember] public string productName { get; set; }
        [DataMember] public string productVersion { get; set; }
        [DataMember] public DateTime productRtmDate { get; set; }
        [DataMember] public int licenseInterfaceRevision { get; set; }
        [DataMember] public bool supportsMultipleFiles { get; set; }
        [DataMember] public string[] activeActivationKeys { get; set; }
        [DataMember] public bool isClientRequest { get; set; }
        [DataMember] public int licenseVersion { get; set; }
        [DataMember] public string installedProductVersion { get; set; }
        [DataMember] public string installedProductVersionSpecification { get; set; }
        [DataMember] public int amountToActivate { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseActivationGen3Response
    {
        [DataMember] public ActivationResultValues activationResult { get; set; }
        [DataMember] public string message { get; set; }
        [DataMember] public string licenseData { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class SWLicenseGen3
    {
        [DataMember] public LicenseTypes licenseType { get; set; }
        [DataMember] public string productName { get; set; }
        [DataMember] public string productVersion { get; set; }
        [DataMember] public string uniqueIdToken1 { get; set; }
        [DataMember] public string uniqueIdToken2 { get; set; }
        [DataMember] public int multiActivationRowId { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseResetGen3Request
    {
        [DataMember] public SWLicenseGen3[] gen3licenses { get; set; }
        [DataMember] public bool supportsMultipleFiles { get; set; }
        [DataMember] public string customerId { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseResetGen3Result
    {
        [DataMember] public string uniqueIdToken1 { get; set; }
        [DataMember] public string uniqueIdToken2 { get; set; }
        [DataMember] public int multiActivationRowId { get; set; }
        [DataMember] public ResetResultValues resetResult { get; set; }
        [DataMember] public string message { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseResetGen3Response
    {
        [DataMember] public LicenseResetGen3Result[] resetResults { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseStatusGen3RequestLicenseDescription
    {
        [DataMember] public string ActivationKey { get; set; }
        [DataMember] public string InstalledProductName { get; set; }
        [DataMember] public string InstalledProductVersion { get; set; }
        [DataMember] public string InstalledProductVersionSpecification { get; set; }
        [DataMember] public int LicenseVersion { get; set; }
        [DataMember] public string MachineID { get; set; }
        [DataMember] public DateTime RTMDate { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseStatusGen3Request
    {
        [DataMember] public LicenseStatusGen3RequestLicenseDescription[] LicenseDescriptions { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseStatusGen3ResponseStatus
    {
        [DataMember] public LicenseStatus Status { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseStatusGen3Response
    {
        [DataMember] public LicenseStatusGen3ResponseStatus[] Statuses { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseDetailGen3Request
    {
        [DataMember] public string ActivationKey { get; set; }
        [DataMember] public int RequiredLicenseVersion { get; set; }
        [DataMember] public string MachineId { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class LicenseDetailGen3Response
    {
        [DataMember] public string LicenseData { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class UpdateContactDetailsGen3Request
    {
        [DataMember] public string ActivationKey { get; set; }
        [DataMember] public string MachineId { get; set; }
        [DataMember] public string ContactName { get; set; }
        [DataMember] public string ContactEmail { get; set; }
        [DataMember] public string ContactPhone { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class UpdateContactDetailsGen3Response
    {
        [DataMember] public bool Succeeded { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class Facet
    {
        [DataMember] public string FacetName { get; set; }
        [DataMember] public string FacetValue { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class PingRequest
    {
        [DataMember] public string ClientId { get; set; }
        [DataMember] public Facet[] Facets { get; set; }
    }

    [DataContract(Namespace = "http://www.valtemex.com/2012/licensing")]
    internal class PingResponse
    {
        [DataMember] public bool Operational { get; set; }
    }
}
