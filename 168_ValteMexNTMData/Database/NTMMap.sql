-- Schema of a topology mapper map file (SQLite), as the data accessors of 168 and 172 read and write it.
-- Columns read by position (SELECT *) keep the order the readers expect. INT columns come back as Int32,
-- INTEGER PRIMARY KEY ones (row ids) as Int64.
CREATE TABLE MapDetails (
    MapVersion NVARCHAR(50) NOT NULL,
    CreationTime DATETIME NOT NULL,
    Name NVARCHAR(255) NULL
);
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
    CredentialName NVARCHAR(255) NOT NULL,
    Community NVARCHAR(255) NULL
);
GO
CREATE TABLE SnmpV3Credentials (
    CredentialID INTEGER PRIMARY KEY AUTOINCREMENT,
    CredentialName NVARCHAR(255) NOT NULL,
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
    CredentialName NVARCHAR(255) NOT NULL,
    UserName NVARCHAR(255) NULL,
    Password NVARCHAR(255) NULL,
    IsVIMCredentials BIT NULL
);
GO
