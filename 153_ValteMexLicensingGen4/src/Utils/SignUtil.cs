/*
 * Reads the signing time stored in the counter-signature of a signed file. GetTimeStamp asks
 * CryptQueryObject for the file's embedded message and copies its encoded bytes with two
 * CryptMsgGetParam calls. It decodes those bytes as CMS, looks for a signer carrying a
 * counter-sign attribute, and returns the first signing-time attribute found among that signer's
 * counter-signers. Any failure is logged and yields null, as does a file with no such attributes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography.Pkcs;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Utils
{
    public static class SignUtil
    {
        private const int CertQueryObjectFile = 1;
        private const int CertQueryContentFlagAll = 16382;
        private const int CertQueryFormatFlagAll = 14;
        private const int CmsgEncodedMessage = 29;

        private static readonly Log _log = new Log();

        public static DateTime? GetTimeStamp(string filename)
        {
            try
            {
                var cert = IntPtr.Zero;
                var store = IntPtr.Zero;
                var msg = IntPtr.Zero;
                if (!WinCrypt.CryptQueryObject(CertQueryObjectFile, Marshal.StringToHGlobalUni(filename), CertQueryContentFlagAll, CertQueryFormatFlagAll, 0, out _, out _, out _, ref cert, ref store, ref msg))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                var data = 0;
                // The first call passes no buffer, so data receives the size needed. The second
                // call fills a buffer of exactly that size.
                if (!WinCrypt.CryptMsgGetParam(store, CmsgEncodedMessage, 0, IntPtr.Zero, ref data))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                var signer = new byte[data];
                if (!WinCrypt.CryptMsgGetParam(store, CmsgEncodedMessage, 0, signer, ref data))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                var signedCms = new SignedCms();
                signedCms.Decode(signer);

                var si = signedCms.SignerInfos.GetEnumerator();
                while (si.MoveNext())
                {
                    var unsignedAttribute = si.Current.UnsignedAttributes.GetEnumerator();
                    while (unsignedAttribute.MoveNext())
                    {
                        // The counter-sign attribute only gates the search. The time itself is
                        // read from CounterSignerInfos, whose signed attributes hold the signing
                        // time.
                        if (unsignedAttribute.Current.Oid.Value == WinCrypt.szOID_RSA_counterSign)
                        {
                            var cs = si.Current.CounterSignerInfos.GetEnumerator();
                            while (cs.MoveNext())
                            {
                                var sa = cs.Current.SignedAttributes.GetEnumerator();
                                while (sa.MoveNext())
                                {
                                    if (sa.Current.Oid.Value == WinCrypt.szOID_RSA_signingTime)
                                    {
                                        // Values[0] is cast straight to Pkcs9SigningTime. A failed
                                        // cast is caught below and logged like any other error.
                                        return ((Pkcs9SigningTime) sa.Current.Values[0]).SigningTime;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("error obtaining timestamp from signature", ex);
            }

            return null;
        }
    }
}
