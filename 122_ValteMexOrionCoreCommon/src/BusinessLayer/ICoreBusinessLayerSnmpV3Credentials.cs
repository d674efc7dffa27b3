/*
 * Declares the WCF contract for storing, reading, updating and deleting SNMPv3 credential sets.
 * Two generations of operations sit side by side. The obsolete ones identify a set only by name
 * and use the SnmpCredentials model, which the alias at the top pins to the Common.Models type.
 * Their replacements use SnmpCredentialsV3 and can also address a set by integer ID. The obsolete
 * attributes carry no error flag, so existing callers get only compiler warnings and both paths
 * stay in the contract.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using ValteMex.Orion.Core.Models.Credentials;
using SnmpCredentials = ValteMex.Orion.Core.Common.Models.SnmpCredentials;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerSnmpV3Credentials", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerSnmpV3Credentials
    {
        /// <summary>
        /// Obsolete without the error flag only warns at compile time. The operation is still
        /// exposed on the wire.
        /// </summary>
        [OperationContract(Name = "GetCredentialsSet")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Use GetSnmpV3CredentialsSet method")]
        List<string> GetCredentialsSet();

        /// <summary>
        /// Replaces the name-only list with a dictionary that has int keys and string values.
        /// </summary>
        [OperationContract(Name = "GetSnmpV3CredentialsSet")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IDictionary<int, string> GetSnmpV3CredentialsSet();

        [OperationContract(Name = "InsertCredentials")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Use InsertSnmpV3Credentials method")]
        void InsertCredentials(SnmpCredentials crendentials);

        /// <summary>
        /// Returns a nullable int, so a caller must handle getting no value back.
        /// </summary>
        [OperationContract(Name = "InsertSnmpV3Credentials")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int? InsertSnmpV3Credentials(SnmpCredentialsV3 credentials);

        [OperationContract(Name = "DeleteCredentials")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Use DeleteSnmpV3Credentials method")]
        void DeleteCredentials(string CredentialName);

        [OperationContract(Name = "DeleteSnmpV3Credentials")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeleteSnmpV3Credentials(string CredentialName);

        /// <summary>
        /// This is the ID-based counterpart of the name-based delete above. It has a distinct wire
        /// name, so both can exist in one contract.
        /// </summary>
        [OperationContract(Name = "DeleteSnmpV3CredentialsByID")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeleteSnmpV3CredentialsByID(int CredentialID);

        [OperationContract(Name = "GetCredentials")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Use GetSnmpV3Credentials method")]
        SnmpCredentials GetCredentials(string CredentialName);

        [OperationContract(Name = "GetSnmpV3Credentials")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        SnmpCredentialsV3 GetSnmpV3Credentials(string CredentialName);

        /// <summary>
        /// Returns the same model as the name-based lookup above, so callers can switch between
        /// name and ID without changing how they handle the result.
        /// </summary>
        [OperationContract(Name = "GetSnmpV3CredentialsByID")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        SnmpCredentialsV3 GetSnmpV3CredentialsByID(int CredentialID);

        [OperationContract(Name = "UpdateCredentials")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Use UpdateSnmpV3Credentials method")]
        void UpdateCredentials(SnmpCredentials credentials);

        [OperationContract(Name = "UpdateSnmpV3Credentials")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void UpdateSnmpV3Credentials(SnmpCredentialsV3 credentials);
    }
}
