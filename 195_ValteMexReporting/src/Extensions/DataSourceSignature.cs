using System.Security.Cryptography;
using System.Text;
using ValteMex.Reporting.Models.Selection;
using System;

namespace ValteMex.Reporting.Extensions
{
    /// <summary>
    /// Defines all extension methods regarding generation and validation of Data Source signature.
    /// This is needed if user wants to specify custom datasource query which could disapper during update.
    /// Signing data source raw command means that we create HMAC hash with random generated key (singleton in the life of app domain).
    /// These extensions are defined just in Models in order to be called from all products.
    /// </summary>
    public static class DataSourceSignature
    {
        /// <summary>
        /// Filled with fresh random bytes once per app domain, so signatures only verify in the
        /// same process that made them.
        /// </summary>
        private static readonly byte[] signatureSalt = new byte[128] ;
        
        static DataSourceSignature()
        {
            (new RNGCryptoServiceProvider()).GetBytes(signatureSalt);
        }

        private static string GetSignature(string data)
        {
            // A new HMAC per call, so signing can run on many threads without sharing hasher
            // state.
            using (var hasher = new HMACSHA512AlwaysFipsCompliant(signatureSalt))
            {
                // Null command text signs the same as an empty string.
                byte[] bytes = Encoding.UTF8.GetBytes(data ?? string.Empty);
                return Convert.ToBase64String(hasher.ComputeHash(bytes));
            }
        }

        /// <summary>
        /// Extension that generates signed copy of the Data Source.
        /// It is shallow copy of Data Source (without cloning of FieldRefs) just with updated CommandTextSignature.
        /// This is useful often since Data Source has usually just primitive fields (except FieldRefs)
        /// </summary>
        /// <param name="ds">Data Source to be signed</param>
        /// <returns>Signed copy of the Data Source</returns>
        public static DataSource GetDataSourceSigned(this DataSource ds)
        {
            if (ds == null) return null;
            // The original is left unchanged; FieldRefs stay shared with the copy.
            var signed = ds.CloneShallow();
            signed.CommandTextSignature = GetSignature(ds.CommandText);
            return signed;
        }

        /// <summary>
        /// Extension that returns copy of the specified Data Source where CommandTextSignature is reset to project null value.
        /// It returns same data source if signature is already null.
        /// It is shallow copy of Data Source (without cloning of FieldRefs), except when CommandTextSignature isn't null.
        /// </summary>
        /// <param name="ds">Data Source to be signed</param>
        /// <returns>Signed copy of the Data Source</returns>
        public static DataSource GetDataSourceWithoutSignature(this DataSource ds)
        {
            if (ds == null) return null;
            // Returns the same instance when there is no signature, so callers must not assume a
            // new object.
            if (ds.CommandTextSignature == null) return ds;
            var unsigned = ds.CloneShallow();
            unsigned.CommandTextSignature = null;
            return unsigned;
        }

        /// <summary>
        /// Validates the signed data source.
        /// </summary>
        /// <returns>Null if signatrure of data source is null, true/false if it is respectively valid/invalid</returns>
        public static bool? IsDataSourceSignatureValid(this DataSource ds)
        {
            // Null signature means unsigned; that is reported apart from false.
            if (ds == null || ds.CommandTextSignature == null) return null;
            // Plain string comparison, so both Base64 strings must match exactly.
            return ds.CommandTextSignature.Equals(GetSignature(ds.CommandText), StringComparison.InvariantCulture);
        }
    }

    /// <summary>
    /// FIPS compliant version of the HMACSHA512.
    /// </summary>
    class HMACSHA512AlwaysFipsCompliant : HMAC
    {
        public HMACSHA512AlwaysFipsCompliant(byte[] key)
        {
            // Uses the SHA512 CryptoServiceProvider so the hash comes from that implementation.
            HashName = @"System.Security.Cryptography.SHA512CryptoServiceProvider";
            HashSizeValue = 512; // as for HMACSHA512
            // 128 bytes is the SHA-512 block size; keys longer than that are hashed first by HMAC.
            BlockSizeValue = 128; // as for HMACSHA512
            Key = key;
        }
    }    
}
