using System;
using System.Globalization;
using System.IO;
using System.Threading;
using ValteMex.Internationalization.Tokens;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.i18n
{
	/// <summary>
	/// Class to expose functionality for legacy COM platforms.
	/// </summary>
	public class InteropServices
	{
		static readonly Log _log = new Log();

		/// <summary>
		/// Parses a file of text.
		/// </summary>
		/// <param name="filePath">The path of the file to parse.</param>
		/// <param name="allowDeferals">Should deferrals be used to avoid parsing unsafe HTML?</param>
		/// <returns>the parsed file as a string, with all found tokens parsed.</returns>
		public string ParseFile(string filePath, bool allowDeferals)
		{
			// The thread's UI culture is swapped only for the duration of the parse and restored
			// in finally, even when parsing throws.
			CultureInfo previousUI = Thread.CurrentThread.CurrentUICulture;

			try
			{
				Thread.CurrentThread.CurrentUICulture = LocaleConfiguration.SuggestLocaleForThread(LocaleConfiguration.ThreadType.Other);

				using (StreamReader reader = File.OpenText(filePath))
				{
					using (StringWriter writer = new StringWriter())
					{
						TokenSubstitution.Parse(
							reader,
							writer,
							allowDeferals ? TokenSubstitutionSequence.AllowDeferrals : TokenSubstitutionSequence.DisallowDeferrals);
						return writer.ToString();
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(String.Format("Unexpected exception performing token replacement for file '{0}'", filePath), ex);
				// The error is logged and rethrown, so callers still see the original exception.
				throw;
			}
			finally
			{
				Thread.CurrentThread.CurrentUICulture = previousUI;
			}
		}


		/// <summary>
		/// Parses a string of text for tokens.
		/// </summary>
		/// <returns>the parsed string, with all found tokens processed.</returns>
		public string ParseData(string data)
		{
			CultureInfo previousUI = Thread.CurrentThread.CurrentUICulture;

			try
			{
				Thread.CurrentThread.CurrentUICulture = LocaleConfiguration.SuggestLocaleForThread(LocaleConfiguration.ThreadType.Other);
				return TokenSubstitution.Parse(data);
			}
			catch (Exception ex)
			{
				// The whole input text goes into the log message, so large inputs make large log
				// entries.
				_log.Error(String.Format("Unexpected exception performing token replacement for '{0}'", data), ex);
				throw;
			}
			finally
			{
				Thread.CurrentThread.CurrentUICulture = previousUI;
			}
		}
	}
}
