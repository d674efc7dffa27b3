-- Schema of a topology mapper map file (SQLite), as the data accessors of 168 and 172 read and write it.
-- Columns read by position (SELECT *) keep the order the readers expect. INT columns come back as Int32,
-- INTEGER PRIMARY KEY ones (row ids) as Int64.
-- Credential names compare without case, as the credential stores match them.
CREATE TABLE MapDetails (
    MapVersion NVARCHAR(50) NOT NULL,
    CreationTime DATETIME NOT NULL,
    Name NVARCHAR(255) NULL
);
GO
-- A new map is of the map version the installer records (MapVersion under the product's registry key),
-- which the client checks before it opens a map; the upgrade step rewrites this row.
INSERT INTO MapDetails (MapVersion, CreationTime, Name) VALUES ('1.0', CURRENT_TIMESTAMP, '');
GO
CREATE TABLE MergingFilters (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(255) NULL,
    Data NTEXT NULL,
    Unique_Id UNIQUEIDENTIFIER NULL
);
GO
CREATE TABLE MapData (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(255) NULL,
    MapData NTEXT NULL,
    DateModified DATETIME NULL,
    MergingFilter_ID INT NULL,
    Unique_Id UNIQUEIDENTIFIER NULL
);
GO
CREATE TABLE DiscoveredNodes (
    NodeID INT NOT NULL PRIMARY KEY,
    IPAddress NVARCHAR(50) NULL,
    Hostname NVARCHAR(255) NULL,
    DNS NVARCHAR(255) NULL,
    Subtype NVARCHAR(50) NULL,
    SnmpVersion NVARCHAR(50) NULL,
    Vendor NVARCHAR(255) NULL,
    VendorIcon NVARCHAR(255) NULL,
    MachineType NVARCHAR(255) NULL,
    SysObjectID NVARCHAR(255) NULL,
    SysDescription NVARCHAR(255) NULL,
    SysName NVARCHAR(255) NULL,
    SysServices INT NULL,
    Location NVARCHAR(255) NULL,
    CredentialsID INT NULL,
    ProfileId INT NULL,
    MergingCriteria INT NULL,
    MergedStatus INT NULL,
    LastUpdateUtc DATETIME NULL,
    Contact NVARCHAR(255) NULL,
    DisplayName NVARCHAR(255) NULL,
    IsEditedByUser BIT NULL,
    NamesHistory NVARCHAR(255) NULL,
    SerialNumber NVARCHAR(255) NULL,
    ServiceTag NVARCHAR(255) NULL
);
GO
CREATE TABLE DiscoveredInterfaces (
    DiscoveredNodeId INT NOT NULL,
    DiscoveredInterfaceID INT NOT NULL,
    InterfaceIndex INT NOT NULL,
    InterfaceName NVARCHAR(255) NULL,
    InterfaceType INT NOT NULL,
    InterfaceSubType INT NOT NULL,
    InterfaceTypeDescription NVARCHAR(255) NULL,
    OperStatus INT NOT NULL,
    AdminStatus INT NOT NULL,
    PhysicalAddress NVARCHAR(50) NULL,
    IfName NVARCHAR(255) NULL,
    InterfaceAlias NVARCHAR(255) NULL,
    InterfaceTypeName NVARCHAR(255) NULL,
    InterfaceSpeed DECIMAL NULL,
    InterfaceHighSpeed DECIMAL NULL,
    MergedStatus INT NULL,
    LastUpdateUtc DATETIME NULL
);
GO
CREATE TABLE TopologyData (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ConnectionType INT NOT NULL,
    SourceNodeId INT NOT NULL,
    SourceInterfaceId INT NULL,
    MappedNodeId INT NOT NULL,
    MappedInterfaceId INT NULL,
    DataSourceNodeId INT NOT NULL,
    LastUpdateUtc DATETIME NOT NULL,
    PortId INT NOT NULL DEFAULT 0,
    MappedMacAddress NVARCHAR(50) NULL,
    MergedStatus INT NULL,
    EtherchannelId INT NOT NULL DEFAULT 0,
    BaseCIDR NVARCHAR(50) NULL
);
GO
CREATE TABLE NodeRolesMap (
    NodeId INT NOT NULL,
    NodeRole INT NOT NULL,
    IsPrimary BIT NOT NULL DEFAULT 0
);
GO
CREATE TABLE CustomProperties (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(255) NOT NULL,
    Type INT NOT NULL,
    Unique_Id UNIQUEIDENTIFIER NULL
);
GO
CREATE TABLE CustomPropertiesMap (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NetObjectId INT NOT NULL,
    CustomPropertyId INT NOT NULL,
    Value NTEXT NULL
);
GO
CREATE TABLE SnmpV2Credential (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CredentialName NVARCHAR(255) NOT NULL COLLATE NOCASE,
    Community NVARCHAR(255) NULL
);
GO
CREATE TABLE SnmpV3Credentials (
    CredentialID INTEGER PRIMARY KEY AUTOINCREMENT,
    CredentialName NVARCHAR(255) NOT NULL COLLATE NOCASE,
    SNMPV3Username NVARCHAR(255) NULL,
    SNMPV3Context NVARCHAR(255) NULL,
    SNMPV3PrivMethod NVARCHAR(255) NULL,
    SNMPV3PrivKey NVARCHAR(255) NULL,
    SNMPV3PrivKeyIsPwd BIT NULL,
    SNMPV3AuthMethod NVARCHAR(255) NULL,
    SNMPV3AuthKey NVARCHAR(255) NULL,
    SNMPV3AuthKeyIsPwd BIT NULL
);
GO
CREATE TABLE UsernamePasswordCredentails (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CredentialName NVARCHAR(255) NOT NULL COLLATE NOCASE,
    UserName NVARCHAR(255) NULL,
    Password NVARCHAR(255) NULL,
    IsVIMCredentials BIT NULL
);
GO
CREATE TABLE ProfileData (
    Id UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name NVARCHAR(255) NULL,
    Description NTEXT NULL,
    Frequency BIGINT NULL,
    Cron NVARCHAR(255) NULL,
    DateModified DATETIME NULL,
    LatestJobResult NTEXT NULL,
    DiscoverySavingMode INT NULL,
    StartDate DATETIME NULL
);
GO
CREATE TABLE DiscoveryHistory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DiscoveryProfileId UNIQUEIDENTIFIER NULL,
    Name NVARCHAR(255) NULL,
    DateCreated DATETIME NULL,
    DiscoveryStatus INT NULL,
    Description NTEXT NULL,
    IsDeleted BIT NOT NULL DEFAULT 0
);
GO
CREATE TABLE DiscoveredPollers (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NetObjectId INT NOT NULL,
    NetObjectType NVARCHAR(50) NULL,
    PollerType NVARCHAR(255) NULL
);
GO
CREATE TABLE DiscoveredVolumes (
    DiscoveredNodeId INT NOT NULL,
    VolumeIndex INT NOT NULL,
    VolumeDescription NVARCHAR(255) NULL
);
GO
CREATE TABLE DiscoveredNodesOriginalData (
    NodeID INT NOT NULL PRIMARY KEY
);
GO
CREATE TABLE VIMDiscoveredNodes (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NodeID INT NOT NULL,
    VMwareESX BIT NULL,
    CredentialId INT NULL,
    ServiceUriId INT NOT NULL,
    ParentVCenterIp NVARCHAR(50) NULL,
    ProductVersion NVARCHAR(50) NULL,
    ProductName NVARCHAR(50) NULL,
    PlatformId INT NOT NULL
);
GO
CREATE TABLE VirtualizationGuestMap (
    NodeId INT NOT NULL,
    GuestIp NVARCHAR(50) NOT NULL
);
GO
CREATE TABLE VimServiceUri (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Uri NVARCHAR(512) NOT NULL
);
GO
CREATE TABLE NodeIPAddresses (
    NodeID INT NOT NULL,
    IPAddress NVARCHAR(50) NOT NULL,
    SubnetMask NVARCHAR(50) NULL,
    IfIndex INT NULL,
    IPAddressN UNIQUEIDENTIFIER NULL
);
GO
CREATE TABLE NodeMACAddresses (
    NodeID INT NOT NULL,
    MAC NVARCHAR(50) NOT NULL,
    DateTime DATETIME NULL
);
GO
CREATE TABLE NodeL2Connections (
    NodeID INT NOT NULL,
    PortID INT NOT NULL,
    MACAddress NVARCHAR(50) NULL,
    Status INT NOT NULL,
    VlanId INT NULL
);
GO
CREATE TABLE NodeL3Entries (
    NodeID INT NOT NULL,
    IfIndex INT NOT NULL,
    MACAddress NVARCHAR(50) NULL,
    IPAddress NVARCHAR(50) NULL,
    Type INT NOT NULL
);
GO
CREATE TABLE NodePortInterfaceMap (
    NodeID INT NOT NULL,
    PortID INT NOT NULL,
    IfIndex INT NOT NULL,
    VlanId INT NULL
);
GO
CREATE TABLE NodeVlansMap (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NodeID INT NOT NULL,
    VlanId INT NOT NULL,
    VlanName NVARCHAR(255) NULL,
    VlanIfIndex INT NULL,
    VlanStatus NVARCHAR(50) NULL,
    VlanTag NVARCHAR(50) NULL
);
GO
CREATE TABLE RoutingData (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NodeId INT NOT NULL,
    NextHopAddress NVARCHAR(50) NULL,
    RouteDestination NVARCHAR(50) NULL,
    RouteIfIndex INT NULL,
    RouteType INT NULL,
    RouteMask NVARCHAR(50) NULL
);
GO
CREATE TABLE STPRecords (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    BridgeID NVARCHAR(50) NULL,
    NodeID INT NOT NULL,
    Unique_Id UNIQUEIDENTIFIER NULL
);
GO
CREATE TABLE PortItems (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    STPRecordID INT NOT NULL,
    PortID INT NOT NULL,
    DesignatedBridge NVARCHAR(50) NULL,
    DesignatedPort NVARCHAR(50) NULL,
    DesignatedRoot NVARCHAR(50) NULL,
    IsEnabled BIT NULL,
    PortState INT NULL
);
GO
CREATE TABLE NodeCiscoCdpEntries (
    NodeID INT NOT NULL,
    IfIndex INT NULL,
    CacheAddressType INT NULL,
    IpAddress NVARCHAR(50) NULL,
    DeviceId NVARCHAR(255) NULL,
    DevicePort NVARCHAR(255) NULL,
    CacheVersion NVARCHAR(255) NULL
);
GO
CREATE TABLE NodeLldpEntries (
    NodeID INT NOT NULL,
    LocalPortNumber INT NULL,
    RemotePortId NVARCHAR(255) NULL,
    RemotePortDescription NVARCHAR(255) NULL,
    RemoteSystemName NVARCHAR(255) NULL,
    RemoteIpAddress NVARCHAR(50) NULL,
    RemoteIfIndex INT NULL
);
GO
CREATE TABLE Etherchannels (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    EtherchannelId INT NOT NULL,
    SourceNodeId INT NOT NULL,
    SourceInterfaceId INT NOT NULL,
    TargetNodeId INT NOT NULL,
    TargetInterfaceId INT NOT NULL,
    ChannelType INT NOT NULL
);
GO
CREATE TABLE PagpProtocolConfigTable (
    NodeId INT NOT NULL,
    IfIndex INT NOT NULL,
    OperationMode INT NULL,
    PortState INT NULL,
    PartnerDeviceId NVARCHAR(255) NULL,
    PartnerIfIndex INT NULL,
    PartnerGroupIfIndex INT NULL,
    PartnerDeviceName NVARCHAR(255) NULL,
    PartnerPortName NVARCHAR(255) NULL
);
GO
CREATE TABLE PagpEtherChannelTable (
    NodeID INT NOT NULL,
    IfIndex INT NOT NULL,
    GroupIfIndex INT NULL,
    EthcOperationMode INT NULL
);
GO
CREATE TABLE Dot3adAggTable (
    NodeID INT NOT NULL,
    IfIndex INT NOT NULL,
    ActorAdminKey INT NULL,
    MacAddress NVARCHAR(50) NULL,
    PartnerSystemID NVARCHAR(50) NULL
);
GO
CREATE TABLE Dot3adAggPortTable (
    NodeID INT NOT NULL,
    IfIndex INT NOT NULL,
    ActorAdminKey INT NULL,
    AggregateOrIndividual BIT NULL,
    SelectedAggID INT NULL,
    PortStatus BIT NULL,
    PartnerPortStatus BIT NULL
);
GO
