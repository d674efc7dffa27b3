/*
 * Defines the WCF service contract clients use to work with interface records on the business
 * layer: reading, creating, updating and deleting them, custom properties, the licensed count,
 * administrative shutdown and enable, immediate polling and a lite-discovery flow. Every operation
 * carries NetDataContractFormat and declares InterfacesFaultContract as its fault type, and the
 * data-contract enums share one XML namespace. StartLiteDiscoveryOnNode returns a Guid, which
 * GetLiteDiscoveryResults and ImportLiteDiscovery both take. A separate factory interface hands
 * out IApiProxy wrappers for the contract, optionally bound to an engine.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using ValteMex.ApiProxyFactory;
using ValteMex.Interfaces.Common.Models.Discovery;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Interfaces.Common
{
    public static class Strings
    {
        /// <summary>
        /// Namespace of the service contract and of all three data-contract enums; changing it
        /// changes the wire contract and breaks existing clients.
        /// </summary>
        public const string ServiceNamespace = "http://schemas.valtemex.com/2008/Interfaces";
    }

    #region Enums
    /// <summary>
    /// EnumMember values fix the serialized names, so members can be renamed in code without
    /// changing the wire, but the Value strings must stay as they are.
    /// </summary>
    [DataContract(Namespace = Strings.ServiceNamespace, Name = "InterfacesCommonErrorCode")]
    public enum InterfacesCommonErrorCode
    {
        [EnumMember(Value = "Ok")]
        Ok = 0,
        [EnumMember(Value = "ServerError")]
        ServerError = 1,
        [EnumMember(Value = "InvalidNodeID")]
        InvalidNodeID = 2,
        [EnumMember(Value = "EmptyNodeList")]
        EmptyNodeList = 3,
        [EnumMember(Value = "InvalidTemplateID")]
        InvalidTemplateID = 4,
        [EnumMember(Value = "EmptyTemplateList")]
        EmptyTemplateList = 5
    }

    /// <summary>
    /// Only Unknown and License exist, with Unknown as the zero default.
    /// </summary>
    [DataContract(Namespace = Strings.ServiceNamespace, Name = "InterfacesFaultType")]
    public enum InterfacesFaultType
    {
        [EnumMember(Value = "Unknown")]
        Unknown = 0,
        [EnumMember(Value = "License")]
        License = 1,
    }

    [DataContract(Namespace = Strings.ServiceNamespace, Name = "InterfacesResultCode")]
    public enum InterfacesResultCode
    {
        [EnumMember(Value = "Ok")]
        Ok = 0,
        [EnumMember(Value = "UIError")]
        UIError = 1,
        [EnumMember(Value = "LogicError")]
        LogicError = 2,
        [EnumMember(Value = "SecurityError")]
        SecurityError = 3,
        [EnumMember(Value = "InternalError")]
        InternalError = 4,
        [EnumMember(Value = "ServerBusy")]
        ServerBusy = 5
    }
    #endregion

    #region Contract Interfaces

    /// <summary>
    /// Extends IDisposable so a client-side instance can be disposed when done with.
    /// </summary>
    [ServiceContract(Name = "InterfacesBusinessLayer", Namespace = Strings.ServiceNamespace)]
    [I18N]
    [HubbleAttribute]
    [Audit]
    public interface IInterfacesBusinessLayer : IDisposable
    {
        #region Interfaces Library Management
#pragma warning disable 618
        [OperationContract(Name = "GetAllInterfaces")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        ValteMex.Orion.Core.Common.Models.Interfaces GetAllInterfaces();

        [OperationContract(Name = "DeleteInterface")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        void DeleteInterface(int _interfaceId);

        [OperationContract(Name = "UpdateInterface")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        void UpdateInterface(Interface _interface);

        [OperationContract(Name = "CreateNewInterface")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        int CreateNewInterface(Interface _interface);

        /// <summary>
        /// Passes a node unmanage-from and unmanage-until time alongside the single interface.
        /// </summary>
        [OperationContract(Name = "UpdateInterfaceWithCheck")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        void UpdateInterfaceWithCheck(Interface _interface, DateTime nodeUnManageFrom, DateTime nodeUnManageUntil);

        /// <summary>
        /// Takes a whole Interfaces collection in one call and, unlike the single-interface form,
        /// no unmanage times.
        /// </summary>
        [OperationContract(Name = "UpdateInterfacesWithCheck")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        void UpdateInterfacesWithCheck(ValteMex.Orion.Core.Common.Models.Interfaces interfaces);

        /// <summary>
        /// Exposed on the wire as GetNpmInterface, so clients call it by that name, not
        /// GetInterface.
        /// </summary>
        [OperationContract(Name = "GetNpmInterface")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        Interface GetInterface(int interfaceID);

        /// <summary>
        /// Wire name GetInterfacePropertyTableByIds differs from the method name
        /// GetInterfacesByIds.
        /// </summary>
        [OperationContract(Name = "GetInterfacePropertyTableByIds")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        ValteMex.Orion.Core.Common.Models.Interfaces GetInterfacesByIds(int[] ids);

        /// <summary>
        /// Takes only an interval and an engine id, so which interfaces change is decided on the
        /// service side.
        /// </summary>
        [OperationContract(Name = "BulkUpdateInterfacePollingInterval")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        void BulkUpdateInterfacePollingInterval(int pollInterval, int engineId);

        /// <summary>
        /// The caller names the wanted properties; values come back as objects keyed by string.
        /// </summary>
        [OperationContract(Name = "GetInterfaceCustomProperties")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        Dictionary<string, object> GetInterfaceCustomProperties(int interfaceId, ICollection<string> properties);

        [OperationContract(Name = "GetLicensedInterfaceCount")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        int GetLicensedInterfaceCount();

        [OperationContract(Name = "GetSortedInterfaceIDs")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        List<int> GetSortedInterfaceIDs(int nodeID);

        [OperationContract(Name = "GetNodeInterfaces")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        ValteMex.Orion.Core.Common.Models.Interfaces GetNodeInterfaces(int nodeID);

        [OperationContract(Name = "GetNodeInterfacesBySubType")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        ValteMex.Orion.Core.Common.Models.Interfaces GetNodeInterfacesBySubType(int nodeID, int interfaceSubType);

        [OperationContract(Name = "AdministrativelyShutDown")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        void AdministrativelyShutDown(string netObjectId);

        [OperationContract(Name = "AdministrativelyEnable")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        void AdministrativelyEnable(string netObjectId);
#pragma warning restore 618

        [OperationContract(Name = "PollInterfaceNow")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        void PollInterfaceNow(string netObjectId);

        [OperationContract(Name = "StartLiteDiscoveryOnNode")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        Guid StartLiteDiscoveryOnNode(int nodeId, bool doFullDiscovery);

        [OperationContract(Name = "GetLiteDiscoveryResults")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        DiscoveredLiteInterface[] GetLiteDiscoveryResults(Guid guid);

        /// <summary>
        /// Returns the same type it receives, so callers get interface results back rather than a
        /// count or code.
        /// </summary>
        [OperationContract(Name = "ImportLiteDiscovery")]
        [NetDataContractFormat]
        [FaultContract(typeof(InterfacesFaultContract))]
        DiscoveredLiteInterface[] ImportLiteDiscovery(int nodeId, Guid guid, DiscoveredLiteInterface[] interfacesToImport, AddPollers pollers);
        #endregion
    }

    /// <summary>
    /// Three overloads: no argument, an engine id, and an engine id with fallbackToAny; each
    /// returns an IApiProxy wrapping the contract.
    /// </summary>
    public interface IInterfacesBusinessLayerProxyFactory
    {
        IApiProxy<IInterfacesBusinessLayer> Create();
        IApiProxy<IInterfacesBusinessLayer> Create(int engineId);
        IApiProxy<IInterfacesBusinessLayer> Create(int engineId, bool fallbackToAny);
    }
    #endregion
}
