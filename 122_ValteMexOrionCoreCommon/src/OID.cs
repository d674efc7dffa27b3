/*
 * Holds SNMP object identifiers as dotted-decimal string constants, grouped into regions by MIB
 * and by vendor. Three forms appear. A value ending in .0 names one scalar instance. A value
 * ending in a dot is a prefix meant to have an index or suffix appended directly. Any other value
 * names a table column or subtree whose instances lie below it. Every member is a const, so its
 * value is copied into calling assemblies at compile time, and an edit here reaches them only
 * after they are rebuilt.
 */
namespace ValteMex.Orion.Core.Common
{
    public static class OID
    {
        #region SNMPv2-MIB
        /// <summary>
        /// These system objects already end in .0, so each can be fetched with a single GET without
        /// adding an index.
        /// </summary>
        public const string sysDescr = @"1.3.6.1.2.1.1.1.0";
        public const string sysObjectID = @"1.3.6.1.2.1.1.2.0";
        public const string sysContact = @"1.3.6.1.2.1.1.4.0";
        public const string sysName = @"1.3.6.1.2.1.1.5.0";
        public const string sysLocation = @"1.3.6.1.2.1.1.6.0";
        #endregion

        #region Cisco
        /// <summary>
        /// These four are scalar instances ending in .0 and are read as they stand; CiscoAvgBusy1
        /// and CiscoAvgBusy5 differ only in the component before .0.
        /// </summary>
        public const string CiscoAvgBusy1 = @"1.3.6.1.4.1.9.2.1.57.0";
        public const string CiscoAvgBusy5 = @"1.3.6.1.4.1.9.2.1.58.0";
        public const string CiscoFreeMem = @"1.3.6.1.4.1.9.2.1.8.0";
        public const string CiscoProcessorRam = @"1.3.6.1.4.1.9.3.6.6.0";
        /// <summary>
        /// hrProcessorLoad and hrSWRunPerfMem are columns with neither .0 nor a trailing dot, so
        /// one row needs a dot and its index added, for example hrProcessorLoad + ".1".
        /// hrMemorySize is a scalar and is used as it stands.
        /// </summary>
        public const string hrProcessorLoad = @"1.3.6.1.2.1.25.3.3.1.2";
        public const string hrMemorySize = @"1.3.6.1.2.1.25.2.2.0";
        public const string hrSWRunPerfMem = @"1.3.6.1.2.1.25.5.1.1.2";
        /// <summary>
        /// These end with a dot, so the row index is appended directly: cpmCPUTotal1min + "1" gives
        /// "1.3.6.1.4.1.9.9.109.1.1.1.1.4.1".
        /// </summary>
        public const string cpmCPUTotal1min = @"1.3.6.1.4.1.9.9.109.1.1.1.1.4.";
        public const string cpmCPUTotal5min = @"1.3.6.1.4.1.9.9.109.1.1.1.1.5.";
        public const string dot11StationID = @"1.2.840.10036.1.1.1.1.";
        /// <summary>
        /// The trailing dot keeps a text prefix test inside one subtree: "1.3.6.1.4.1.9." matches
        /// "1.3.6.1.4.1.9.1.5" but not "1.3.6.1.4.1.91.2", which the form without the dot would
        /// also match.
        /// </summary>
        public const string Cisco_OID = @"1.3.6.1.4.1.9.";
        #endregion

        #region 3Com
        /// <summary>
        /// Same trailing-dot prefix form as Cisco_OID, as are Windows_OID through Cadant_OID below.
        /// </summary>
        public const string Lannet_OID = @"1.3.6.1.4.1.81.";
        #endregion

        #region Microsoft
        public const string Windows_OID = @"1.3.6.1.4.1.311.";
        #endregion

        #region Extreme
        public const string Extreme_OID = @"1.3.6.1.4.1.1916.";
        #endregion

        #region Foundry
        public const string Foundry_OID = @"1.3.6.1.4.1.1991.";
        #endregion

        #region RapidCity
        public const string RapidCity_OID = @"1.3.6.1.4.1.2272.";
        #endregion

        #region Juniper
        public const string Juniper_OID = @"1.3.6.1.4.1.2636.";
        #endregion

        #region RiverDelta
        public const string RiverDelta_OID = @"1.3.6.1.4.1.4981.";
        #endregion

        #region Cadant
        public const string Cadant_OID = @"1.3.6.1.4.1.4998.";
        #endregion

        #region ALDADEX
        /// <summary>
        /// Unlike the prefixes above, these have no trailing dot. As a text prefix,
        /// NetopiaR9X10_OID ("...1586.11.16") would also match "...1586.11.160", while exact
        /// comparison tells them apart.
        /// </summary>
        public const string NetopiaR9X10_OID = @"1.3.6.1.4.1.1586.11.16";
        public const string NetopiaR7310_OID = @"1.3.6.1.4.1.1586.11.4";
        #endregion

        #region VMWare
        /// <summary>
        /// VMWareESX_MachineType_OID and VMWareESX_IOSVersion_OID are the .0 instances of
        /// vmwProdName and vmwProdVersion in the ESX region below. VMWareESX_OID_Answer has neither
        /// .0 nor a trailing dot.
        /// </summary>
        public const string VMWareESX_OID = @"1.3.6.1.4.1.6876.1.3.0";
        public const string VMWareESX_OID_Answer = @"1.3.6.1.4.1.6876.60.1";
        public const string VMWareESX_MachineType_OID = @"1.3.6.1.4.1.6876.1.1.0";
        public const string VMWareESX_IOSVersion_OID = @"1.3.6.1.4.1.6876.1.2.0";
        #endregion

        #region Huawei
        /// <summary>
        /// Huawei_OID and Huawei_2011_OID hold the same text as Huawei1 and Huawei2 in the H3C
        /// region. They are separate constants, so changing one of a pair leaves the other
        /// unchanged.
        /// </summary>
        public const string Huawei_OID = @"1.3.6.1.4.1.25506.1.";
        #endregion

        public const string Huawei_2011_OID = @"1.3.6.1.4.1.2011.";

        #region NetSNMP_Linux
        public const string NetSnmpLinux_OID = @"1.3.6.1.4.1.8072.3.2.";
        #endregion

        #region ESX Server OIDs
        public const string vmwProdName = @"1.3.6.1.4.1.6876.1.1";
        public const string vmwProdVersion = @"1.3.6.1.4.1.6876.1.2";

        // Print VM config info table Table
        public const string vmwDisplayName = @"1.3.6.1.4.1.6876.2.1.1.2"; // String for printed VM names
        /// <summary>
        /// vmwDisplayName through vmwGuestState are columns of one table that differ only in the
        /// last component. One VM's cells therefore share a row index, and column + "." + index
        /// addresses a cell, for example vmwGuestOS + ".16".
        /// </summary>
        public const string vmwConfigFile = @"1.3.6.1.4.1.6876.2.1.1.3"; // Virtual machine config file
        public const string vmwGuestOS = @"1.3.6.1.4.1.6876.2.1.1.4"; // Guest Operating System
        public const string vmwVMID = @"1.3.6.1.4.1.6876.2.1.1.7"; // Numerical ID of machine
        public const string vmwGuestState = @"1.3.6.1.4.1.6876.2.1.1.6";


        // ESX Server CPU Basic Stats
        // CPU Information Table
        public const string vmwNumCPUs = @"1.3.6.1.4.1.6876.3.1.1"; // total number of physical CPUs installed on this server.  

        /// <summary>
        /// vmwCpuShares and vmwCpuUtil are table columns under the same parent as vmwNumCPUs, so
        /// each needs "." plus a row index.
        /// </summary>
        public const string vmwCpuShares = @"1.3.6.1.4.1.6876.3.1.2.1.2";
        public const string vmwCpuUtil = @"1.3.6.1.4.1.6876.3.1.2.1.3";
        // Memory related stats      
        public const string vmwMemSize = @"1.3.6.1.4.1.6876.3.2.1"; // total memory installed in this host

        /// <summary>
        /// Columns of one memory table that share row indices, in the same column-plus-index form
        /// as the CPU columns.
        /// </summary>
        public const string vmwMemShares = @"1.3.6.1.4.1.6876.3.2.4.1.2"; // bandwidth (shares)
        public const string vmwMemConfigured = @"1.3.6.1.4.1.6876.3.2.4.1.3";
        public const string vmwMemUtil = @"1.3.6.1.4.1.6876.3.2.4.1.4";

        //ESX Server Network OIDs     
        public const string vmwNetVMID = @"1.3.6.1.4.1.6876.3.4.1.3";
        /// <summary>
        /// vmwNetVMID, vmwIfAddr, vmwKbTx and vmwKbRx are columns of one table, so cells with the
        /// same row index belong to the same row.
        /// </summary>
        public const string vmwIfAddr = @"1.3.6.1.4.1.6876.3.4.1.4";
        public const string vmwKbTx = @"1.3.6.1.4.1.6876.3.4.1.7"; // OutBytes
        public const string vmwKbRx = @"1.3.6.1.4.1.6876.3.4.1.9"; // InBytes
        #endregion

        #region Extreme
        public const string extremeCpuAggregateUtilization = @"1.3.6.1.4.1.1916.1.1.1.28.0"; //Current percentage of switch CPU utilization. Loaded from the MIB module: EXTREME-BASE-MIB
        #endregion

        #region Foundry
        /// <summary>
        /// Scalar instances ending in .0, like extremeCpuAggregateUtilization above, each read with
        /// one GET.
        /// </summary>
        public const string snAgGblCpuUtil1MinAvg = @"1.3.6.1.4.1.1991.1.1.2.1.52.0";
        public const string snAgGblDynMemTotal = @"1.3.6.1.4.1.1991.1.1.2.1.54.0";
        public const string snAgGblDynMemFree = @"1.3.6.1.4.1.1991.1.1.2.1.55.0";
        #endregion

        #region RapidCity
        /// <summary>
        /// Scalar instances ending in .0 under one parent, differing only in the component before
        /// .0.
        /// </summary>
        public const string rcSysCpuUtil = @"1.3.6.1.4.1.2272.1.1.20.0";
        public const string rcSysDramSize = @"1.3.6.1.4.1.2272.1.1.46.0";
        public const string rcSysDramUsed = @"1.3.6.1.4.1.2272.1.1.47.0";
        public const string rcSysDramFree = @"1.3.6.1.4.1.2272.1.1.48.0";
        #endregion

        #region Memory
        /// <summary>
        /// These end with a dot, so the instance suffix is appended directly: memTotalSwap + "0"
        /// gives "1.3.6.1.4.1.2021.4.3.0".
        /// </summary>
        public const string memTotalSwap = @"1.3.6.1.4.1.2021.4.3.";
        public const string memAvailSwap = @"1.3.6.1.4.1.2021.4.4.";
        public const string memTotalReal = @"1.3.6.1.4.1.2021.4.5.";
        public const string memAvailReal = @"1.3.6.1.4.1.2021.4.6.";
        #endregion

        #region LoadAverage            
        /// <summary>
        /// laLoad is the shared prefix of the next two constants: laLoad + "1" equals laLoad1Min,
        /// and laLoad + "2" equals laLoad5Min.
        /// </summary>
        public const string laLoad = @"1.3.6.1.4.1.2021.10.1.3.";
        public const string laLoad1Min = @"1.3.6.1.4.1.2021.10.1.3.1";
        public const string laLoad5Min = @"1.3.6.1.4.1.2021.10.1.3.2";
        #endregion

        #region CPU_Avg
        /// <summary>
        /// Scalar instances; ssCpuRawIdle is NETSNMP_ssCpuRawIdle with ".0" appended.
        /// </summary>
        public const string ssCpuIdle = @"1.3.6.1.4.1.2021.11.11.0";
        public const string ssCpuRawIdle = @"1.3.6.1.4.1.2021.11.53.0";
        #endregion

        #region CPU_Percent Based            
        /// <summary>
        /// Each other constant in this region is NETSNMP_SystemStatsRoot plus one further component
        /// from .50 to .56. A walk of the root therefore returns all seven, together with other
        /// objects under it such as ssCpuIdle.
        /// </summary>
        public const string NETSNMP_SystemStatsRoot = @"1.3.6.1.4.1.2021.11";
        public const string NETSNMP_ssCpuRawIdle = @"1.3.6.1.4.1.2021.11.53";
        public const string NETSNMP_ssCpuRawInterrupt = @"1.3.6.1.4.1.2021.11.56";
        public const string NETSNMP_ssCpuRawUser = @"1.3.6.1.4.1.2021.11.50";
        public const string NETSNMP_ssCpuRawKernel = @"1.3.6.1.4.1.2021.11.55";
        public const string NETSNMP_ssCpuRawSystem = @"1.3.6.1.4.1.2021.11.52";
        public const string NETSNMP_ssCpuRawWait = @"1.3.6.1.4.1.2021.11.54";
        public const string NETSNMP_ssCpuRawNice = @"1.3.6.1.4.1.2021.11.51";
        #endregion

        #region RiverDelta
        /// <summary>
        /// Mixed forms: all but rdnTotalCPUUtilization5Sec end with a dot, so only that one needs a
        /// dot added before its index.
        /// </summary>
        public const string rdnTotalAllocatableMem = @"1.3.6.1.4.1.4981.1.20.1.1.1.4.";
        public const string rdnTotalMemAllocated = @"1.3.6.1.4.1.4981.1.20.1.1.1.5.";
        public const string rdnTotalFreeMem = @"1.3.6.1.4.1.4981.1.20.1.1.1.6.";
        public const string rdnTotalCPUUtilization5Sec = @"1.3.6.1.4.1.4981.1.20.1.1.1.7";
        public const string rdnTotalCPUUtilization1Min = @"1.3.6.1.4.1.4981.1.20.1.1.1.8.";
        public const string rdnTotalCPUUtilization5Min = @"1.3.6.1.4.1.4981.1.20.1.1.1.9.";
        #endregion

        #region Cadant 

        #region Cpu Usage
        /// <summary>
        /// Columns of one table ending with a dot; one card's values share a row index appended
        /// directly, for example cadCpuTotalTime + "1".
        /// </summary>
        public const string cadCpuCardId = @"1.3.6.1.4.1.4998.1.1.5.3.1.1.1.1.";
        public const string cadCpuRecentTime = @"1.3.6.1.4.1.4998.1.1.5.3.1.1.1.2.";
        public const string cadCpuTotalTime = @"1.3.6.1.4.1.4998.1.1.5.3.1.1.1.3.";
        public const string cadIdleCpuRecentTime = @"1.3.6.1.4.1.4998.1.1.5.3.1.1.1.4.";
        public const string cadIdleCpuTotalTime = @"1.3.6.1.4.1.4998.1.1.5.3.1.1.1.5.";
        #endregion

        #region Physical Memory Usage
        /// <summary>
        /// Columns of a second table in the same trailing-dot form, with its own card id column.
        /// </summary>
        public const string cadMeCardId = @"1.3.6.1.4.1.4998.1.1.5.3.2.1.1.1.";
        public const string cadMeHeapSize = @"1.3.6.1.4.1.4998.1.1.5.3.2.1.1.2.";
        public const string cadMeHeapRemaining = @"1.3.6.1.4.1.4998.1.1.5.3.2.1.1.3.";
        #endregion

        #endregion

        #region Cisco Nexus
        // N7K - c7010
        public const string cevChassisN7Kc7010 = @"1.3.6.1.4.1.9.12.3.1.3.612";
        // N7k - c7018
        public const string cevChassisN7Kc7018 = @"1.3.6.1.4.1.9.12.3.1.3.777";

        // N7k - c7009
        public const string cevChassisN7Kc7009 = @"1.3.6.1.4.1.9.12.3.1.3.932";

        // N5k - c5010p-bf
        public const string cevChassisN5kC5010pBf = @"1.3.6.1.4.1.9.12.3.1.3.798";

        // N5K - c5020p-bd
        public const string cevChassisN5kC5020pBd = @"1.3.6.1.4.1.9.12.3.1.3.720";

        // N5k - c5020p-bf
        public const string cevChassisN5kC5020pBf = @"1.3.6.1.4.1.9.12.3.1.3.719";

        // N4k - IBM Nexus (Cisco)
        public const string cevChassisN4KIBMEth = @"1.3.6.1.4.1.9.12.3.1.3.903";
        /// <summary>
        /// Like cevChassisN4KIBMEth above, this and the other cevChassis values are complete
        /// identifiers that differ only in the last component. Each begins with Cisco_OID, so a
        /// Cisco_OID prefix test matches them all, and telling models apart needs the full value.
        /// </summary>
        public const string cevChassisN4KIBMCiscoEth = @"1.3.6.1.4.1.9.12.3.1.3.930";

        // N1k-v
        public const string cevChassisN1KV = @"1.3.6.1.4.1.9.12.3.1.3.840";


        #endregion

        #region H3C
        /// <summary>
        /// Each model constant below is Huawei1 plus one number with no trailing dot, so they need
        /// exact comparison. As a text prefix, H3CSwitchS5500_28C_EI ("...25506.1.1") would also
        /// match H3CSwitchS5510_24P ("...25506.1.12").
        /// </summary>
        public const string Huawei1 = @"1.3.6.1.4.1.25506.1.";
        public const string Huawei2 = @"1.3.6.1.4.1.2011.";
        //Router
        public const string H3CRouterSR8808_V5 = @"1.3.6.1.4.1.25506.1.188"; //H3C SR8808-V5
        public const string H3CRouterSR6604 = @"1.3.6.1.4.1.25506.1.354"; //H3C SR6604
        public const string H3CRouterMSR30_10 = @"1.3.6.1.4.1.25506.1.420"; //H3C MSR30-10 Router
        public const string H3CRouterMSR30_20 = @"1.3.6.1.4.1.25506.1.73"; //H3C MSR30-20 Router
        public const string H3CRouterMSR20_12 = @"1.3.6.1.4.1.25506.1.261"; //H3C MSR20-12 Router
        public const string H3CRouterMSR20_15 = @"1.3.6.1.4.1.25506.1.232"; //H3C MSR20-15 Router
        public const string H3CRouterMSR50_40 = @"1.3.6.1.4.1.25506.1.76"; //H3C MSR50-40 Router
        public const string H3CRouterICG2000 = @"1.3.6.1.4.1.25506.1.398"; //H3C ICG2000
        // S3100V2
        public const string H3CSwitchS3100_26TP_EI = @"1.3.6.1.4.1.25506.1.246";//H3C S3100-26TP-EI
        public const string H3CSwitchS3100_52TP_SI = @"1.3.6.1.4.1.25506.1.297"; //H3C S3100-52TP-SI
        // S3600
        public const string H3CSwitchS3600_52P_EI = @"1.3.6.1.4.1.25506.1.38"; //H3C S3600-52P-EI
        public const string H3CSwitchS3600_52P_SI = @"1.3.6.1.4.1.25506.1.33"; //H3C S3600-52P-SI
        public const string H3CSwitchS3600_28P_EI = @"1.3.6.1.4.1.25506.1.37"; //H3C S3600-28P-EI
        // S5100V2
        public const string H3CSwitchS5100_24P_SI = @"1.3.6.1.4.1.25506.1.160"; //H3C S5100-24P-SI
        public const string H3CSwitchS5100_48P_EI = @"1.3.6.1.4.1.25506.1.31"; //H3C S5100-48P-EI
        //S5500
        public const string H3CSwitchS5500_28C_EI = @"1.3.6.1.4.1.25506.1.1"; //H3C S5500-28C-EI
        public const string H3CSwitchS5500_28F_EI = @"1.3.6.1.4.1.25506.1.5"; //H3C S5500-28F-EI
        public const string H3CSwitchS5500_52C_SI = @"1.3.6.1.4.1.25506.1.9"; //H3C S5500-52C-SI
        // S5510V2
        public const string H3CSwitchS5510_24P = @"1.3.6.1.4.1.25506.1.12"; //H3C S5510-24P
        // S5600V2
        public const string H3CSwitchS5600_26C = @"1.3.6.1.4.1.25506.1.42"; //H3C S5600-26C
        public const string H3CSwitchS5600_50C = @"1.3.6.1.4.1.25506.1.43"; //H3C S5600-50C
        // S5800V2
        public const string H3CSwitchS5800_56C = @"1.3.6.1.4.1.25506.1.335"; //H3C S5800-56C
        public const string H3CSwitchS5820X_28S = @"1.3.6.1.4.1.25506.1.341"; //H3C S5820X-28S
        // S7503E
        public const string H3CSwitchS7503E = @"1.3.6.1.4.1.25506.1.208"; //H3C S7503E
        // S7506E
        public const string H3CSwitchS7506E = @"1.3.6.1.4.1.25506.1.209"; //H3C S7506E
        // S7506R
        public const string H3CSwitchS7506R = @"1.3.6.1.4.1.25506.1.55"; //H3C S7506R
        // S9500 series
        public const string H3CSwitchS9505E = @"1.3.6.1.4.1.25506.1.388"; //H3C S9505-V
        public const string H3CSwitchS9508_EI = @"1.3.6.1.4.1.25506.1.149"; //H3C S9508-EI
        public const string H3CSwitchS9508E_V = @"1.3.6.1.4.1.25506.1.389"; //H3C S9508-V
        public const string H3CSwitch9508_V5 = @"1.3.6.1.4.1.25506.1.182";//H3C SR8808-V5
        public const string H3CSwitchS9512_EI = @"1.3.6.1.4.1.25506.1.151"; //H3C S9512-EI
        // S12500 series
        public const string H3CSwitchS12508 = @"1.3.6.1.4.1.25506.1.391"; //H3C S12508
        public const string H3CSwitchS12518 = @"1.3.6.1.4.1.25506.1.392"; //H3C S12518

        #endregion

        #region HR Storage
        /// <summary>
        /// Columns of the HOST-RESOURCES-MIB storage table, indexed by hrStorageIndex. Size and
        /// used count allocation units, so bytes equal units times hrStorageAllocationUnits; for
        /// example, 1000 used units of 4096 give 4,096,000 bytes.
        /// </summary>
        public const string hrStorageIndex = @"1.3.6.1.2.1.25.2.3.1.1";
        public const string hrStorageType = @"1.3.6.1.2.1.25.2.3.1.2";
        public const string hrStorageDescr = @"1.3.6.1.2.1.25.2.3.1.3";
        public const string hrStorageAllocationUnits = @"1.3.6.1.2.1.25.2.3.1.4";
        public const string hrStorageSize = @"1.3.6.1.2.1.25.2.3.1.5";
        public const string hrStorageUsed = @"1.3.6.1.2.1.25.2.3.1.6";
        public const string hrStorageAllocationFailures = @"1.3.6.1.2.1.25.2.3.1.7";
        #endregion

        #region Netware OIDs
        /// <summary>
        /// Siblings under one parent that differ only in the last component; none carries an
        /// instance suffix, so one must be added before a GET.
        /// </summary>
        public const string NovellVolume = @"1.3.6.1.4.1.23.2.27.2.1.1";
        public const string NovellAllocMemoryPool = @"1.3.6.1.4.1.23.2.27.2.1.3";
        public const string NovellCacheBuffers = @"1.3.6.1.4.1.23.2.27.2.1.4";
        public const string NovellCacheMovableMemory = @"1.3.6.1.4.1.23.2.27.2.1.5";
        public const string NovellCacheNonMovablePool = @"1.3.6.1.4.1.23.2.27.2.1.6";
        public const string NovellCodeAndDataMemory = @"1.3.6.1.4.1.23.2.27.2.1.7";
        public const string NovellDOSMemory = @"1.3.6.1.4.1.23.2.27.2.1.8";
        #endregion

        #region IF_MIB OIDs (cisco specific)
        public const string locifDescr = @"1.3.6.1.4.1.9.2.2.1.1.28";
        #endregion

        #region IF MIB Stuff
        // IF-MIB::ifAlias
        public const string ifAlias = @"1.3.6.1.2.1.31.1.1.1.18";
        /// <summary>
        /// ifName and ifAlias are IF-MIB ifXTable columns indexed by ifIndex, the same row index as
        /// the interface table columns below.
        /// </summary>
        public const string ifName = @"1.3.6.1.2.1.31.1.1.1.1";

        #region Interface
        /// <summary>
        /// ifNumber is a scalar. ifInOctets and ifOutOctets are per-interface 32-bit counters that
        /// wrap, so a delta must add 2^32 when the second sample is smaller: going from 4294967000
        /// to 200 is 496 octets.
        /// </summary>
        public const string ifNumber = @"1.3.6.1.2.1.2.1.0";
        public const string ifInOctets = @"1.3.6.1.2.1.2.2.1.10";
        public const string ifOutOctets = @"1.3.6.1.2.1.2.2.1.16";
        #endregion

        #region Routing Table
        /// <summary>
        /// ipRoutingTable is the parent of the route columns after it. Their rows are indexed by
        /// the destination IP address in dotted form, appended after a dot.
        /// </summary>
        public const string ipRoutingTable = @"1.3.6.1.2.1.4.21.1";
        public const string ipRouteDest = @"1.3.6.1.2.1.4.21.1.1";
        public const string ipRouteMask = @"1.3.6.1.2.1.4.21.1.11";
        public const string ipRouteType = @"1.3.6.1.2.1.4.21.1.8";
        public const string ipRouteNextHop = @"1.3.6.1.2.1.4.21.1.7";
        /// <summary>
        /// ipForwarding is a scalar; ipEntNetMask is a column of the address table, a different
        /// table from the route columns above.
        /// </summary>
        public const string ipForwarding = @"1.3.6.1.2.1.4.1.0";
        public const string ipEntNetMask = @"1.3.6.1.2.1.4.20.1.3";
        #endregion

        #region Interface Table
        /// <summary>
        /// Columns of the interface table, indexed by ifIndex. ifSpeed is a 32-bit gauge in bits
        /// per second that stays at 4294967295 for faster links, where ifHighSpeed gives millions
        /// of bits per second, for example 10000 for a 10 Gbit/s link. Unlike its neighbours,
        /// ifHighSpeed ends with a dot, so the index is appended without another dot.
        /// </summary>
        public const string ifDescr = @"1.3.6.1.2.1.2.2.1.2";
        public const string ifSpeed = @"1.3.6.1.2.1.2.2.1.5";
        public const string ifHighSpeed = @"1.3.6.1.2.1.31.1.1.1.15.";     //From IF-MIB
        public const string ifType = @"1.3.6.1.2.1.2.2.1.3";
        public const string ifMTU = @"1.3.6.1.2.1.2.2.1.4";
        public const string ifMAC = @"1.3.6.1.2.1.2.2.1.6";
        public const string ifAdminStatus = @"1.3.6.1.2.1.2.2.1.7";
        public const string ifOperStatus = @"1.3.6.1.2.1.2.2.1.8";
        /// <summary>
        /// atifIndex and atPhysAddress come from the address translation table, a subtree separate
        /// from the interface table columns.
        /// </summary>
        public const string atifIndex = @"1.3.6.1.2.1.3.1.1.1";
        public const string atPhysAddress = @"1.3.6.1.2.1.3.1.1.2";
        public const string ifLastChange = @"1.3.6.1.2.1.2.2.1.9";
        public const string ifInErrors = @"1.3.6.1.2.1.2.2.1.14";
        public const string ifOutErrors = @"1.3.6.1.2.1.2.2.1.20";
        #endregion


        #region Cisco Stack
        public const string portName = @"1.3.6.1.4.1.9.5.1.4.1.1.4";
        #endregion

        #region Cisco EnergyWise
        /// <summary>
        /// Ends with a dot, so its index is appended directly.
        /// </summary>
        public const string ewEntEnergyLevel = @"1.3.6.1.4.1.9.9.683.1.6.1.10.";
        #endregion

        #endregion
    }
}
