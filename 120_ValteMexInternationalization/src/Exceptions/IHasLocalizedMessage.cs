namespace ValteMex.Internationalization.Exceptions
{
	/// <summary>
	/// Message localization interface
	/// </summary>
	/// <remarks>
	/// This interface advertises that an exception class already provides a localized version of its message.
	/// </remarks>
	public interface IHasLocalizedMessage
	{
		/// <summary>
		/// Localized version of the message
		/// </summary>
		string LocalizedMessage { get; }
	}
}
