using System.Net;

namespace ValteMex.Diagnostics.Extensions
{
	/// <summary>
	/// Plugin interface used to allow other products to override default
	/// configuration values.
	/// </summary>
	public interface IProductSettings
	{
		/// <summary>
		/// Full path of the archive written when the user picks no other.
		/// </summary>
		string DefaultOutputFile { get; }
		string DiagnosticsSelectionStateFolder { get; }
		IWebProxy HttpWebProxy { get; }
	}
}
