using System;

namespace ValteMex.PelvaRen.WebAccess.Core {
    /// <summary>
    /// An application error: its code, text and severity, and optionally the text of the error
    /// beneath it (for example the database's message). Kept on the core's error stack.
    /// </summary>
    [Serializable]
    public class app_exception : Exception {
        /// <summary>
        /// Same values as app_Core.errSeverity, which PopError converts it to.
        /// </summary>
        public enum errSeverity : int {
            Informational = 1,
            Debug = 2,
            Warning = 16,
            Critical = 28,
        }

        /// <summary>
        /// Codes of the highlight and event type screens.
        /// </summary>
        public enum enumUILError : uint {
            AppNotInitialized = 1,
            HighlightInvalid = 23,
            HighlightItemUpdateFailed = 26,
            HighlightNoItems = 27,
            HighlightCannotDelete = 28,
            EventTypesNoneFound = 60,
            EventTypesFindFailed = 61,
            EventFieldsNoneFound = 62,
            EventFieldsNotFound = 63,
        }

        public UInt32 ErrorCode;
        public string ErrorDescription;
        public errSeverity ErrorSeverity;
        public bool InnerErrorFlag;
        public string InnerErrorDescription;

        public app_exception(UInt32 errorCode, string errorDescription, errSeverity errorSeverity)
            : this(errorCode, errorDescription, errorSeverity, false, null) {
        }

        public app_exception(enumUILError errorCode, string errorDescription, errSeverity errorSeverity)
            : this((UInt32)errorCode, errorDescription, errorSeverity, false, null) {
        }

        public app_exception(UInt32 errorCode, string errorDescription, errSeverity errorSeverity, bool innerErrorFlag, string innerErrorDescription)
            : base(errorDescription) {
            this.ErrorCode = errorCode;
            this.ErrorDescription = errorDescription;
            this.ErrorSeverity = errorSeverity;
            this.InnerErrorFlag = innerErrorFlag;
            this.InnerErrorDescription = innerErrorDescription;
        }
    }
}
