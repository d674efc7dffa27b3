/*
 * Holds an exception's message, stack trace and type name, plus an optional suggestion that
 * callers set.
 */
using System;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    public class ErrorReport
    {
        public string ErrorMessage { get; set; }

        public string Suggestion { get; set; }

        public string ErrorDetails { get; set; }

        public string ExceptionType { get; set; }

        public ErrorReport()
        {
            
        }

        public ErrorReport(Exception e)
        {
            ErrorMessage = e.Message;
            ErrorDetails = e.StackTrace;
            ExceptionType = e.GetType().Name;
        }

        /// <summary>
        /// The two parts are joined with a space, so a null Suggestion leaves a trailing space.
        /// </summary>
        public override string ToString()
        {
            return $"{ErrorMessage} {Suggestion}";
        }
    }
}
