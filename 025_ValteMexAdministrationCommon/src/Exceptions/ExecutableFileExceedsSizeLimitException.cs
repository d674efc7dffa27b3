/*
 * Exception whose message gives a file's size in megabytes with at most two decimals. For example,
 * 4200.567 becomes 4200.57 MB and 4200.5 stays 4200.5 MB. The 4GB limit is fixed text in the
 * message.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Common.Exceptions
{
    [Serializable]
    public class ExecutableFileExceedsSizeLimitException : Exception
    {
        public ExecutableFileExceedsSizeLimitException(string fileName, double fileSizeMB)
            : base($"Total size of {fileName} is {string.Format("{0:0.##} MB", fileSizeMB)} exceeds maximal limit of 4GB.")
        { }

        protected ExecutableFileExceedsSizeLimitException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
