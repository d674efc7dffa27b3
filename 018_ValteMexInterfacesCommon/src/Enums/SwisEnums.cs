namespace ValteMex.Interfaces.Common.Enums
{
	//IF-MIB::ifAdminStatus
	public enum IfAdminStatus
	{
		Up = 1,
		Down = 2,
		Testing = 3
	}

	//IF-MIB::ifOperStatus
	public enum IfOperStatus
	{
		Up = 1,
		Down = 2,
		Testing = 3,
		Unknown = 4,
		Dormant = 5,
		NotPresent = 6,
		LowerLayerDown = 7
	}

	//IF-MIB::ifDuplexModeStatus
    public enum IfDuplexModeStatus
	{
		Unknown = 1,
		Half = 2,
		Full = 3
	}

	//Not from any MIB - this is Primary (working) SNMP OID status
	public enum SysInterfaceStatus
	{
		Up = 0,
		Down = 1,
		Disabled = 2,
		Uninitialized = 3,
		Loopback = 4,
		Unpopulated = 5
	}

	//Not from any MIB - this is Primary (working) SNMP OID enabled
	public enum SysInterfaceEnabled
	{
		False = 0,
		True = 1
	}

    public enum IfAutoImportStatus
    {
        Up = 1,
        Down = 2,
        Shutdown = 3,
    }

    public enum InterfaceSubType
    {
        Default = 0,
        Netscreen = 1,
        NTA = 2,
        Wmi = 3,
        F5 = 4
    }
}
