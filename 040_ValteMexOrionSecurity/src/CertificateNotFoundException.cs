/*
 * Signals that a required certificate could not be found; it is serializable and offers default
 * and message constructors.
 */
using System;

namespace ValteMex.Orion.Security
{
    [Serializable]
    public class CertificateNotFoundException : Exception
    {
        public CertificateNotFoundException()
        {
        }

        public CertificateNotFoundException(string message)
            : base(message)
        {
        }
    }
}
