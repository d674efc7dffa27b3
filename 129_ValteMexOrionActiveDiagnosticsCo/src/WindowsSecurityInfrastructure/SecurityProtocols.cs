using Microsoft.Win32;

namespace ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure
{
	public class SecurityProtocols
	{
		private const string Ssl2RegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\SSL 2.0\Server";
		
		public static bool IsSsl2Allowed()
		{
			using(var rk = Registry.LocalMachine.OpenSubKey(Ssl2RegistryKey))
			{
				if (rk != null)
				{
					var val = rk.GetValue("Enabled");
					// A missing key or a non-DWORD Enabled counts as allowed. A DWORD Enabled
					// allows SSL 2.0 when it is nonzero.
					return !(val is int) || (int) val != 0;
				}
				return true;
			}
		}
	}
}
