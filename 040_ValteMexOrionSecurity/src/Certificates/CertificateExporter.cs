/*
 * Writes an X509Certificate2 to disk as PEM text, as PFX bytes or as DER certificate bytes. For
 * PEM, the RSA private key is built by hand. Its parameters are exported, arranged into a tree of
 * the Models DER value types, serialised by GetBytes, and Base64-wrapped between BEGIN and END
 * lines. SavePem puts the key block before the certificate block in one file, and
 * SavePemWithoutKey writes only the certificate block.
 */
using ValteMex.Orion.Security.Certificates.Models;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ValteMex.Orion.Security.Certificates
{
    internal class CertificateExporter : ICertificateExporter
    {
        public void SavePem(X509Certificate2 cert, string path)
        {
            // File.CreateText creates the file or truncates an existing one, and the using block
            // flushes and closes it even when writing throws.
            using (var streamWriter = File.CreateText(path))
            {
                WritePemKey(streamWriter, cert);
                WritePemCertificate(streamWriter, cert);
            }
        }

        public void SavePemWithoutKey(X509Certificate2 cert, string path)
        {
            using (var streamWriter = File.CreateText(path))
            {
                WritePemCertificate(streamWriter, cert);
            }
        }

        public void SavePfx(X509Certificate2 cert, string path, string password = null)
        {
            // The password, when given, protects the exported PFX bytes.
            File.WriteAllBytes(path, cert.Export(X509ContentType.Pfx, password));
        }

        public void SaveCer(X509Certificate2 cert, string path, string password = null)
        {
            // The Cert content type yields the DER bytes of the certificate alone.
            File.WriteAllBytes(path, cert.Export(X509ContentType.Cert, password));
        }

        private static void WritePemKey(TextWriter writer, X509Certificate2 cert)
        {
            writer.WriteLine("Bag Attributes");
            writer.WriteLine("    Microsoft Local Key set: <No Values>");
            writer.WriteLine("    localKeyID: 10 00 00 00");
            writer.WriteLine("    friendlyName: cf1371ea-cf01-47b9-9a8c-7eb90b229f1d");
            writer.WriteLine("    Microsoft CSP Name: Microsoft Strong Cryptographic Provider");
            writer.WriteLine("Key Attributes");
            writer.WriteLine("    X509v3 Key Usage: 10");
            // The cast throws InvalidCastException unless the key is an RSACryptoServiceProvider,
            // and ExportParameters(true) needs an exportable key, so keys from other providers or
            // non-exportable keys fail here.
            var bytes = GetPrivateKeyPkcs8Bytes((RSACryptoServiceProvider)cert.PrivateKey);
            WriteBase64(writer, bytes, "PRIVATE KEY");
        }

        private static void WritePemCertificate(TextWriter writer, X509Certificate2 cert)
        {
            writer.WriteLine("Bag Attributes");
            writer.WriteLine("    localKeyID: 10 00 00 00");
            writer.WriteLine("    friendlyName: {0}", cert.FriendlyName);
            writer.WriteLine("subject=/{0}", cert.SubjectName.Name);
            writer.WriteLine("issuer=/{0}", cert.IssuerName.Name);
            var bytes = cert.Export(X509ContentType.Cert);
            WriteBase64(writer, bytes, "CERTIFICATE");
        }

        private static byte[] GetPrivateKeyPkcs8Bytes(RSACryptoServiceProvider csp)
        {
            // Passing true includes the private components D, P, Q, DP, DQ and InverseQ used
            // below.
            var param = csp.ExportParameters(true);

            // The tree holds version 0, then an algorithm identifier (OID plus NULL parameters),
            // then an OCTET STRING wrapping the RSA key sequence in n, e, d, p, q, dP, dQ, qInv
            // order. Integer pads any value whose top bit is set.
            var bits = new Sequence
            {
                new Integer(0),
                new Sequence
                {
                    new ObjectIdentifier("1.2.840.113549.1.1.1"),
                    new Null()
                },
                new OctetStringWrapper
                {
                    WrappedValue = new Sequence
                    {
                        new Integer(0),
                        new Integer(param.Modulus),
                        new Integer(param.Exponent),
                        new Integer(param.D),
                        new Integer(param.P),
                        new Integer(param.Q),
                        new Integer(param.DP),
                        new Integer(param.DQ),
                        new Integer(param.InverseQ)
                    }
                }
            };

            return bits.GetBytes();
        }

        private static void WriteBase64(TextWriter writer, byte[] bytes, string label)
        {
            writer.WriteLine("-----BEGIN {0}-----", label);
            // InsertLineBreaks breaks the Base64 text every 76 characters.
            writer.WriteLine(Convert.ToBase64String(bytes, Base64FormattingOptions.InsertLineBreaks));
            writer.WriteLine("-----END {0}-----", label);
        }

    }
}
