/*
 * Exception that carries a Reason code for failures while substituting tokens into resource text.
 * Each constructor that takes a reason formats an English logging message from the reason and its
 * positional args. It then hands that message and the same args to i18nReadyException. Its
 * overridden hooks give the base class the Strings resource manager, the runtime type name as key
 * prefix and the Cause name as key reason.
 */
using System;
using System.Resources;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.i18n
{
    [global::System.Serializable]
    public class TokenSubstException : i18nReadyException
    {
        /// <summary>
        /// Each reason expects its own args layout, shown by its case in GetLoggingString. Every
        /// named member has a case, so the default branch is reached only by a value cast from
        /// outside this list.
        /// </summary>
        public enum Reason
        {
            UnknownEncodingMethod,
            InvalidStringFormat,
            InvalidStringFormatOrdinal,
            InvalidStringFormatOrdSpec,
            InvalidDataForOrdSpec,
            ResourceFileNotFound,
            ResourceKeyNotFound,
        }

        /// <summary>
        /// Set by all four constructors that take a reason. The parameterless constructor leaves it
        /// at its zero value, UnknownEncodingMethod.
        /// </summary>
        public Reason Cause { get; private set; }
        protected override ResourceManager ResManager() { return Strings.Resources.ResourceManager; }
        /// <summary>
        /// GetType() returns the runtime type, so a subclass gets its own prefix without overriding
        /// this.
        /// </summary>
        protected override string KeyPrefix() { return GetType().Name; }
        protected override string KeyReason() { return Cause.ToString(); }

        /// <summary>
        /// Reads every slot through GetArg, so a null or short args array gives null slots, and
        /// string.Format renders these as empty instead of throwing. For example,
        /// ResourceKeyNotFound with args ('Title') yields "Resource Key 'Title' was not found in
        /// Resource File ''".
        /// </summary>
        static private string GetLoggingString(TokenSubstException.Reason reason, params object[] args)
        {
            switch (reason)
            {
                case TokenSubstException.Reason.UnknownEncodingMethod:
                    return string.Format("Unknown token encoding method '{0}' for Resource Key '{1}' in Resource File '{2}",
                        GetArg(0, args), GetArg(1, args), GetArg(2, args));
                case TokenSubstException.Reason.ResourceFileNotFound:
                    return string.Format("Resource File '{0}' was not found",
                        GetArg(0, args));
                case TokenSubstException.Reason.ResourceKeyNotFound:
                    return string.Format("Resource Key '{0}' was not found in Resource File '{1}'",
                        GetArg(0, args), GetArg(1, args));
                case TokenSubstException.Reason.InvalidStringFormat:
                    return string.Format("Unknown string format '{0}' for Resource Key '{1}' in Resource File '{2}'",
                        GetArg(0, args), GetArg(1, args), GetArg(2, args));
                case TokenSubstException.Reason.InvalidStringFormatOrdinal:
                    return string.Format("Unexpected ordinal '{0}' when trying to use Resource Key '{1}' in Resource File '{2}'",
                        GetArg(0, args), GetArg(1, args), GetArg(2, args));
                case TokenSubstException.Reason.InvalidStringFormatOrdSpec:
                    return string.Format("Unexpected ordinal spec '{0}' for ord '{1}' when trying to use Resource Key '{2}' in Resource File '{3}'",
                        GetArg(0, args), GetArg(1, args), GetArg(2, args), GetArg(3, args));
                case TokenSubstException.Reason.InvalidDataForOrdSpec:
                    // The placeholders are out of order here: the ord is arg 2 and the spec is arg
                    // 1. Callers therefore pass data, spec, ord, key, file, while
                    // InvalidStringFormatOrdSpec takes spec, ord, key, file.
                    return string.Format("Unable to parse token data '{0}' for ord '{2}', spec '{1}', when trying to use Resource Key '{3}' in Resource File '{4}'",
                        GetArg(0, args), GetArg(1, args), GetArg(2, args), GetArg(3, args), GetArg(4, args));
                default:
                    return "i18nResourceException: " + reason;
            }
        }

        // reason code, plus text subst args used to format resource text.  see 'Reason' enum for structure of args.
        public TokenSubstException(TokenSubstException.Reason reason)
            : base(TokenSubstException.GetLoggingString(reason, null), null as object[])
        {
            // The null passed for args makes every quoted slot in the logging text empty. The base
            // class also gets a null args array.
            Cause = reason;
        }

        /// <summary>
        /// The same args array feeds both the logging message and the base class, so the resource
        /// text uses the positional layout of this reason.
        /// </summary>
        public TokenSubstException(TokenSubstException.Reason reason, params object[] args)
            : base(TokenSubstException.GetLoggingString(reason, args), args)
        {
            Cause = reason;
        }

        /// <summary>
        /// Keeps the inner exception, but with no args, so every placeholder in the logging text is
        /// empty.
        /// </summary>
        public TokenSubstException(TokenSubstException.Reason reason, Exception e)
            : base(TokenSubstException.GetLoggingString(reason, null), e, null as object[])
        {
            Cause = reason;
        }

        public TokenSubstException(TokenSubstException.Reason reason, Exception e, params object[] args)
            : base(TokenSubstException.GetLoggingString(reason, args), e, args)
        {
            Cause = reason;
        }

        /// <summary>
        /// Leaves Cause at its zero value and passes nothing to the base class.
        /// </summary>
        public TokenSubstException() { }

        //Ensure Exception is Serializable
        protected TokenSubstException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Lookup by position that tolerates null and short arrays: GetArg(0, null) and GetArg(3,
        /// new object[] { "a" }) both give null.
        /// </summary>
        protected static object GetArg(int pos, object[] args)
        {
            return args == null || pos < 0 || pos >= args.Length ? null : args[pos];
        }
    }
}
