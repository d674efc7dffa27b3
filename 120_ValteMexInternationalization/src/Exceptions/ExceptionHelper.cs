/*
 * Returns an exception's own LocalizedMessage when it implements IHasLocalizedMessage, otherwise
 * its Message HTML-encoded.
 */
namespace ValteMex.Internationalization.Exceptions
{
	using System;
	using System.Web;

	public class ExceptionHelper
	{
		public static string GetLocalizedOrDefaultMessage(Exception exception)
		{
			return exception is IHasLocalizedMessage ? ((IHasLocalizedMessage)exception).LocalizedMessage : HttpUtility.HtmlEncode(exception.Message);
		}
	}
}
