using System;

namespace ValteMex.Logging
{
    /// <summary>
    /// Attaches a numeric error code to an exception that is about to be logged; the code is kept
    /// in the exception's Data under "ErrorCode".
    /// </summary>
    public static class ErrCode
    {
        public const string DataKey = "ErrorCode";

        public static Exception From(this int code, Exception exception)
        {
            exception.Data[DataKey] = code;
            return exception;
        }
    }
}
