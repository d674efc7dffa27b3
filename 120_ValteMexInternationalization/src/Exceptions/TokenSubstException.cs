/*
 * Exception for token substitution failures, tagged with a Reason and given a message built by
 * GetLoggingString from positional arguments. Each message-bearing constructor hands a delegate to
 * LocalizedExceptionBase, which invokes it for both the English and the localized message. Cause
 * is assigned after the base constructor returns; the parameterless and serialization constructors
 * leave Cause at its default value.
 */
namespace ValteMex.Internationalization.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
	public class TokenSubstException : LocalizedExceptionBase
	{
		public enum Reason
		{
			UnknownEncodingMethod,
			InvalidStringFormat,
			InvalidStringFormatOrdinal,
			InvalidStringFormatOrdSpec,
			InvalidDataForOrdSpec,
			ResourceFileNotFound,
			ResourceKeyNotFound
		};

		public Reason Cause { get; private set; }

		/// <summary>
		/// Passing null explicitly selects the base (Func, Exception) constructor, so the exception
		/// has no inner exception.
		/// </summary>
		public TokenSubstException(Reason reason)
			: base(() => GetLoggingString(reason, null), null)
		{
			Cause = reason;
		}

		public TokenSubstException(Reason reason, params Object[] args)
			: base(() => GetLoggingString(reason, args))
		{
			Cause = reason;
		}

		public TokenSubstException(Reason reason, Exception innerException, params Object[] args)
			: base(() => GetLoggingString(reason, args), innerException)
		{
			Cause = reason;
		}

		public TokenSubstException() { }
		protected TokenSubstException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

        /// <summary>
        /// GetArg returns null for missing or out-of-range positions, and String.Format renders
        /// null as an empty string, so a short or null args array never throws here.
        /// </summary>
        public static string GetLoggingString(Reason reason, Object[] args)
		{
			switch (reason)
			{
				case Reason.UnknownEncodingMethod:
					return String.Format("Unknown token encoding method '{0}' for Resource Key '{1}' in Resource File '{2}",
						GetArg(0, args), GetArg(1, args), GetArg(2,args));
				case Reason.ResourceFileNotFound:
					return String.Format("Resource File '{0}' was not found", GetArg(0, args));
				case Reason.ResourceKeyNotFound:
					return String.Format("Resource Key '{0}' was not found in Resource File '{1}'", GetArg(0, args), GetArg(1, args));
				case Reason.InvalidStringFormat:
					return String.Format("Unknown string format '{0}' for Resource Key '{1}' in Resource File '{2}'",
						GetArg(0, args), GetArg(1, args), GetArg(2, args));
				case Reason.InvalidStringFormatOrdinal:
					return String.Format("Unexpected ordinal '{0}' when trying to use Resource Key '{1}' in Resource File '{2}'",
						GetArg(0, args), GetArg(1, args), GetArg(2, args));
				case Reason.InvalidStringFormatOrdSpec:
					return string.Format("Unexpected ordinal spec '{0}' for ord '{1}' when trying to use Resource Key '{2}' in Resource File '{3}'",
						GetArg(0, args), GetArg(1, args), GetArg(2, args), GetArg(3, args));
				case Reason.InvalidDataForOrdSpec:
					// Placeholders are not in argument order: args[1] fills the spec slot and
					// args[2] fills the ord slot.
					return string.Format("Unable to parse token data '{0}' for ord '{2}', spec '{1}', when trying to use Resource Key '{3}' in Resource File '{4}'",
						GetArg(0, args), GetArg(1, args), GetArg(2, args), GetArg(3, args), GetArg(4, args));
				default:
					// Reached only for values outside the named members; for example (Reason)99
					// yields "i18nResourceException: 99".
					return "i18nResourceException: " + reason;
			}
		}

		protected static Object GetArg(int pos, Object[] args)
		{
			if (args == null || pos < 0 || pos >= args.Length)
				return null;
			return args[pos];
		}
	}
}
