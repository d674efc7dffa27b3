/*
 * Serializable exception type named for failures copying into the installer cache. It offers the
 * usual empty, message, and message-with-inner constructors plus the protected serialization
 * constructor.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class CopyToInstallerCacheException : Exception
    {
        public CopyToInstallerCacheException()
        {
        }

        public CopyToInstallerCacheException(string message)
            : base(message)
        {
        }

        public CopyToInstallerCacheException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected CopyToInstallerCacheException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
