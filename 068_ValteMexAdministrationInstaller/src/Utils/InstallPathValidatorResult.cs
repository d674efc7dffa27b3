/*
 * Lists install path validation outcomes; Invalid is -1 and Valid is 0.
 */
namespace ValteMex.Administration.Installer.Utils
{
	public enum InstallPathValidatorResult
	{
		Invalid = -1,
		Valid = 0,
		/// <summary>
		/// Members without explicit values count up from Valid, so IsRelative is 1, NonAnsi 2,
		/// InRoot 3, ReadOnlyDrive 4, CDRom 5 and Network 6.
		/// </summary>
		IsRelative,
		NonAnsi,
		InRoot,
		ReadOnlyDrive,
		CDRom,
		Network
	}
}
