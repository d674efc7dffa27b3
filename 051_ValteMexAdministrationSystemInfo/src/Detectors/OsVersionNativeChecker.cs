/*
 * Answers questions about the running Windows by filling an OSVERSIONINFOEX structure and a
 * condition mask, then passing both to VerifyVersionInfo. Win32_OperatingSystem is queried through
 * WMI for the caption and the SKU. IsOsVersionEqual demands exact major, minor and service-pack
 * equality plus a product-type test, then filters on home edition. IsCurrentOsOlderThanProvided
 * negates a greater-or-equal test, and IsWindowsServer2019 looks for text in the caption. The
 * home-edition answer is computed once per process and shared by all instances.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Linq;

using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
	/*
	 * References:
	 *     Windows version selection: http://msdn.microsoft.com/en-us/library/windows/desktop/ms724833%28v=vs.85%29.aspx
	 */

	public class OsVersionNativeChecker : IOsVersionChecker
    {
        /// <summary>
        /// Matched as a substring of the WMI Caption property.
        /// </summary>
        private const string WindowsServer2019Caption =  "Windows Server 2019";
	    /// <summary>
	    /// Lazy defers the WMI query to the first IsOsVersionEqual call and caches the result. Its
	    /// default thread-safe mode runs IsHomeEdition only once even with concurrent callers.
	    /// Edition changes later in the process are not seen.
	    /// </summary>
	    private static readonly Lazy<bool> lazyIsHomeEdition = new Lazy<bool>(IsHomeEdition);

        #region WinAPI Related Declarations

        /// <summary>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/ms725494(v=vs.85).aspx
		/// </summary>
		[DllImport("kernel32.dll")]
        static extern bool VerifyVersionInfo([In] ref OsversioninfoEx lpVersionInfo,
			uint dwTypeMask, ulong dwlConditionMask);

		/// <summary>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/ms725492(v=vs.85).aspx
		/// </summary>
		[DllImport("kernel32.dll")]
        static extern ulong VerSetConditionMask(ulong dwlConditionMask,
			uint dwTypeBitMask, byte dwConditionMask);

		/// <summary>
		/// Each bit selects one OsversioninfoEx field, both for VerifyVersionInfo's type mask and
		/// for VerSetConditionMask's type bit.
		/// </summary>
		[Flags()]
		private enum OsTypeConditionMask : uint
		{
			VerMinorVersion = 0x0000001,
			VerMajorVersion = 0x0000002,
			VerBuildNumber = 0x0000004,
			VerPlatformId = 0x0000008,
			VerServicepackMinor = 0x0000010,
			VerServicepackMajor = 0x0000020,
			VerSuiteName = 0x0000040,
			VerProductType = 0x0000080,
			/// <summary>
			/// Combines exactly the four fields that BuildOsversioninfoEx fills, so build number,
			/// platform, suite and service-pack minor are never compared by IsOsVersionEqual.
			/// </summary>
			TypeMask = VerMinorVersion | VerMajorVersion | VerProductType | VerServicepackMajor
		}
		/// <summary>
		/// Values are numbered from 1: Equal 1, Greater 2, GreaterEqual 3, Less 4, LessEqual 5, as
		/// the native condition operators expect.
		/// </summary>
		private enum OsTypeConditionOperator : byte
		{
			VerEqual = 1,
			VerGreater,
			VerGreaterEqual,
			VerLess,
			VerLessEqual
		}

		/// <summary>
		/// Native product-type codes 1 to 3. This private enum hides the definitions'
		/// OsProductType, which is why that type is always written as Detectors.OsProductType.
		/// </summary>
		private enum OsProductType : byte
		{
			VerNtWorkstation = 1,
			VerNtDomainController,
			VerNtServer
		}

		/// <summary>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/ms724833(v=vs.85).aspx
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct OsversioninfoEx
		{
			/// <summary>
			/// The size field must be set before every VerifyVersionInfo call. Sequential layout,
			/// field order and the 128-character inline string must match the native structure.
			/// Fields marked readonly stay at their defaults and are outside every type mask used
			/// here.
			/// </summary>
			public uint dwOSVersionInfoSize;
			public uint dwMajorVersion;
			public uint dwMinorVersion;
			public readonly uint dwBuildNumber;
			public readonly uint dwPlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public readonly string szCSDVersion;
			public ushort wServicePackMajor;
			public readonly ushort wServicePackMinor;
			public readonly ushort wSuiteMask;
			public byte wProductType;
			public readonly byte wReserved;
		}

		#endregion

		#region Conditions Assembling

		/// <summary>
		/// The product type is always written as workstation (1). Combined with the Equal or
		/// Greater operator from ConvertProductTypeToCompareOparetator, a Greater test against 1
		/// matches both domain controllers (2) and servers (3).
		/// </summary>
		private static OsversioninfoEx BuildOsversioninfoEx(int majorVersion, int minorVersion, short servicePackMajorVersion)
		{
			var versionInfo = new OsversioninfoEx
			{
				dwOSVersionInfoSize = (uint)Marshal.SizeOf(typeof(OsversioninfoEx)),
				dwMajorVersion = (uint)majorVersion,
				dwMinorVersion = (uint)minorVersion,
				wServicePackMajor = (ushort)servicePackMajorVersion,
				wProductType = (byte)OsProductType.VerNtWorkstation
			};

			return versionInfo;
		}

		/// <summary>
		/// Starts from an empty mask, and each step feeds the previous mask back into
		/// VerSetConditionMask. Order does not matter because each step sets a different field.
		/// </summary>
		private static ulong BuildConditionMask(Detectors.OsProductType osProductType)
		{
			var result = 0ul;
			result = SetMajorVersionMask(result);
			result = SetMinorVersionMask(result);
			result = SetServicePackVersionMask(result);
			result = SetProductTypeMask(result, osProductType);

			return result;
		}

		private static ulong SetMajorVersionMask(ulong initValue)
		{
			const byte equalOperator = (byte)OsTypeConditionOperator.VerEqual;
			const OsTypeConditionMask verMajorVersionMask = OsTypeConditionMask.VerMajorVersion;
			return VerSetConditionMask(initValue, (uint)verMajorVersionMask, equalOperator);
		}

		private static ulong SetMinorVersionMask(ulong initValue)
		{
			const byte equalOperator = (byte)OsTypeConditionOperator.VerEqual;
			const OsTypeConditionMask versMinorVersion = OsTypeConditionMask.VerMinorVersion;
			return VerSetConditionMask(initValue, (uint)versMinorVersion, equalOperator);
		}

		private static ulong SetServicePackVersionMask(ulong initValue)
		{
			const byte equalOperator = (byte)OsTypeConditionOperator.VerEqual;
			const OsTypeConditionMask versServicepackMajor = OsTypeConditionMask.VerServicepackMajor;
			return VerSetConditionMask(initValue, (uint)versServicepackMajor, equalOperator);
		}

		private static ulong SetProductTypeMask(ulong initValue, Detectors.OsProductType osProductType)
		{
			const OsTypeConditionMask versProductType = OsTypeConditionMask.VerProductType;
			byte conditionOperator = ConvertProductTypeToCompareOparetator(osProductType);
			return VerSetConditionMask(initValue, (uint)versProductType, conditionOperator);
		}

		/// <summary>
		/// Workstation definitions need product type exactly 1. Every other product type gets
		/// Greater, so any non-workstation system passes.
		/// </summary>
		private static byte ConvertProductTypeToCompareOparetator(Detectors.OsProductType osProductType)
		{
			return osProductType == Detectors.OsProductType.Workstation ?
				(byte)OsTypeConditionOperator.VerEqual :
				(byte)OsTypeConditionOperator.VerGreater;
		}

		#endregion

		/// <summary>
		/// Example: for the definition 6.1 SP1 Workstation Personal, VerifyVersionInfo is true only
		/// on 6.1 with service pack 1 and product type 1, and the result also needs the
		/// home-edition flag. An edition value outside the three handled cases always yields false.
		/// </summary>
		public bool IsOsVersionEqual(OsVersionDefinition osDefinition)
		{
		    OsversioninfoEx osVersinInfo = BuildOsversioninfoEx(osDefinition.MajorVersion, osDefinition.MinorVersion, osDefinition.ServicePack);
		    ulong conditinMask = BuildConditionMask(osDefinition.OsProductType);

		    const OsTypeConditionMask checkedFiledsMask = OsTypeConditionMask.TypeMask;
			bool isOSValidWithProductNameCheck = VerifyVersionInfo(ref osVersinInfo, (uint)checkedFiledsMask, conditinMask);


		    // The Lazy value is read before the switch even for NotSpecified, so the first call
		    // always pays for the WMI query.
		    var isHomeEdition = lazyIsHomeEdition.Value;
			switch(osDefinition.OsEditionType)
			{
		        case OsEditionType.Personal:
		            return isHomeEdition && isOSValidWithProductNameCheck;
		        case OsEditionType.NotPersonal:
		            return !isHomeEdition && isOSValidWithProductNameCheck;
		        case OsEditionType.NotSpecified:
		            return isOSValidWithProductNameCheck;
		        default:
		            return false;
			}
		}

        /// <summary>
        /// Only the size and the three version fields are filled. With GreaterEqual on major, minor
        /// and service-pack major, VerifyVersionInfo is true when the OS is at or above the
        /// definition, so the negation means older. Example: definition 6.0 SP0 on OS 5.1 gives
        /// false, so the method returns true. Product type is not considered.
        /// </summary>
        public bool IsCurrentOsOlderThanProvided(OsVersionDefinition osDefinition)
        {
            OsversioninfoEx osVersinInfo = new OsversioninfoEx();
            osVersinInfo.dwOSVersionInfoSize = (uint)Marshal.SizeOf(typeof(OsversioninfoEx));

            ulong conditinMask = VerSetConditionMask(
                VerSetConditionMask(
                    VerSetConditionMask(0, (uint)OsTypeConditionMask.VerMajorVersion, (byte)OsTypeConditionOperator.VerGreaterEqual),
                    (uint)OsTypeConditionMask.VerMinorVersion, (byte)OsTypeConditionOperator.VerGreaterEqual),
                (uint)OsTypeConditionMask.VerServicepackMajor, (byte)OsTypeConditionOperator.VerGreaterEqual);
            
            osVersinInfo.dwMajorVersion = (uint)osDefinition.MajorVersion;
            osVersinInfo.dwMinorVersion = (uint)osDefinition.MinorVersion;
            osVersinInfo.wServicePackMajor = (ushort)osDefinition.ServicePack; 
          
        // Names the same three fields that received conditions above.
        const OsTypeConditionMask checkedFiledsMask = OsTypeConditionMask.VerMajorVersion | OsTypeConditionMask.VerMinorVersion | OsTypeConditionMask.VerServicepackMajor;

            return !VerifyVersionInfo(ref osVersinInfo, (uint)checkedFiledsMask, conditinMask);
        }

        public bool IsWindowsServer2019()
        {
            // If no instance or caption comes back, the empty-string fallback makes the result
            // false. The Contains test is case-sensitive.
            using (ManagementObjectSearcher osInfoSearcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
            using (var osInfoCollection = osInfoSearcher.Get())
            using (var osInfoObject = osInfoCollection.OfType<ManagementObject>().FirstOrDefault())
            {
                string osNameAndVersion = osInfoObject?.GetPropertyValue("Caption")?.ToString() ?? string.Empty;

                return osNameAndVersion.Contains(WindowsServer2019Caption);
            }
        }

        private static bool IsHomeEdition()
        {
            string installationType;
            string osName;
            // A single query fetches both the SKU and the caption.
            using (ManagementObjectSearcher moSearch = new ManagementObjectSearcher("SELECT OperatingSystemSKU, Caption FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection moCollection = moSearch.Get())
            using (var moObject = moCollection.OfType<ManagementObject>().FirstOrDefault())
            {
                installationType = moObject?.GetPropertyValue("OperatingSystemSKU")?.ToString();
                osName = moObject?.GetPropertyValue("Caption")?.ToString();
            }

            // Because the whole OR sits behind the SKU null check, a missing SKU gives false even
            // when the caption contains "home". The caption test lower-cases the text first, so
            // any casing of "home" counts.
            return  installationType != null && (
                        installationType == "2"|| // home
                        installationType == "3" || // home
                        installationType == "65"|| // home n
                        installationType == "101" || // home don't display windows and there is "singlelanguage home" variant, 
                                                     // so we also check name
                        osName != null && osName.ToLower().Contains("home"));

        }
    }
}
