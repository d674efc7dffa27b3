using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ValteMex.Licensing.Gen4.Larw
// ReSharper restore CheckNamespace
{
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")] 
    [ServiceContractAttribute(ConfigurationName = "Larw.ILicensingGen3Webservice")]
    internal interface ILicensingGen3Webservice 
    { 
        [OperationContractAttribute( 
            Action = "http://tempuri.org/ILicensingGen3Webservice/ActivateLicenses", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/ActivateLicensesResponse")] 
        LicenseActivationGen3Response ActivateLicenses(LicenseActivationGen3Request activationRequest); 
         
        [OperationContractAttribute( 
            Action = "http://tempuri.org/ILicensingGen3Webservice/ActivateLicenses", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/ActivateLicensesResponse")] 
        Task<LicenseActivationGen3Response> ActivateLicensesAsync(LicenseActivationGen3Request activationRequest); 
         
        [OperationContractAttribute( 
            Action = "http://tempuri.org/ILicensingGen3Webservice/ResetLicenses", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/ResetLicensesResponse")] 
        LicenseResetGen3Response ResetLicenses(LicenseResetGen3Request resetRequest); 
         
        [OperationContractAttribute( 
            Action = "http://tempuri.org/ILicensingGen3Webservice/ResetLicenses", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/ResetLicensesResponse")] 
        Task<LicenseResetGen3Response> ResetLicensesAsync(LicenseResetGen3Request resetRequest); 
         
        [OperationContractAttribute( 
            Action = "http://tempuri.org/ILicensingGen3Webservice/CheckLicenseStatus", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/CheckLicenseStatusResponse")] 
        LicenseStatusGen3Response CheckLicenseStatus(LicenseStatusGen3Request statusRequest); 
         
        [OperationContractAttribute( 
            Action = "http://tempuri.org/ILicensingGen3Webservice/CheckLicenseStatus", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/CheckLicenseStatusResponse")] 
        Task<LicenseStatusGen3Response> CheckLicenseStatusAsync(LicenseStatusGen3Request statusRequest); 
         
        [OperationContractAttribute( 
            Action = "http://tempuri.org/ILicensingGen3Webservice/GetLicenseDetails", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/GetLicenseDetailsResponse")] 
        LicenseDetailGen3Response GetLicenseDetails(LicenseDetailGen3Request detailRequest); 
         
        [OperationContractAttribute( 
            Action = "http://tempuri.org/ILicensingGen3Webservice/GetLicenseDetails", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/GetLicenseDetailsResponse")] 
        Task<LicenseDetailGen3Response> GetLicenseDetailsAsync(LicenseDetailGen3Request detailRequest); 
         
        [OperationContractAttribute( 
           Action = "http://tempuri.org/ILicensingGen3Webservice/UpdateRegistrationContactDetails", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/UpdateRegistrationContactDetailsResponse")] 
        UpdateContactDetailsGen3Response UpdateRegistrationContactDetails(UpdateContactDetailsGen3Request request); 
         
        [OperationContractAttribute( 
            Action = "http://tempuri.org/ILicensingGen3Webservice/UpdateRegistrationContactDetails", 
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/UpdateRegistrationContactDetailsResponse")] 
        Task<UpdateContactDetailsGen3Response> UpdateRegistrationContactDetailsAsync(UpdateContactDetailsGen3Request request); 
          
        [OperationContractAttribute(
            Action = "http://tempuri.org/ILicensingGen3Webservice/Ping",
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/PingResponse")]
        PingResponse Ping(PingRequest request);

        [OperationContractAttribute(
            Action = "http://tempuri.org/ILicensingGen3Webservice/Ping",
            ReplyAction = "http://tempuri.org/ILicensingGen3Webservice/PingResponse")]
        Task<PingResponse> PingAsync(PingRequest request); 
    } 
     
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")] 
    [DataContractAttribute(Name="LicenseStatus", Namespace="http://www.valtemex.com/2012/licensing")] 
    internal enum LicenseStatus : int 
    { 
        [EnumMemberAttribute()] 
        Current = 0, 
         
        [EnumMemberAttribute()] 
        MaintenanceUpgrade = 1, 
         
        [EnumMemberAttribute()] 
        Upgrade = 2, 
         
        [EnumMemberAttribute()] 
        Downgrade = 3, 
         
        [EnumMemberAttribute()] 
        TierUpgrade = 4, 
         
        [EnumMemberAttribute()] 
        NoMaintenanceToActivate = 5, 
         
        [EnumMemberAttribute()] 
        AvailableUpgradeForDifferentVersion = 6, 
         
        [EnumMemberAttribute()] 
        Unknown = 7, 
         
        [EnumMemberAttribute()] 
        Purify = 8,
    } 
 
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")] 
    [DataContractAttribute(Name="LicenseTypes", Namespace="http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")] 
    internal enum LicenseTypes : int 
    { 
        [EnumMemberAttribute()] 
        ValteMexClassic = 0, 
         
        [EnumMemberAttribute()] 
        ValteMexGen2 = 1, 
         
        [EnumMemberAttribute()] 
        ValteMexGen3 = 2, 
    }
} 
