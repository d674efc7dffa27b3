using System;
using System.Collections.Specialized; // HybridDictionary
using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Security.X509;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using Microsoft.Web.Services3.Configuration;

namespace Microsoft.Web.Services3.Security.Tokens {
    /// <summary>
    /// Thread-safe lookup class for X509 certificates in the personal or the "other people's" certificate store.
    /// Note that this cache optimizes retrieval time at the expense of memory space. Items added to the cache are never removed.
    /// </summary>
    internal class X509CertificateCache {
        /// <summary>
        /// Cached only when the lookup returns non-null, so a null result is searched for again on
        /// every call.
        /// </summary>
        private HybridDictionary _exactSubjectCache = new HybridDictionary();
        private object _exactSubjectCacheLock = new object();

        private HybridDictionary _keyIdentifierCache = new HybridDictionary();
        private object _keyIdentifierCacheLock = new object();

        /// <summary>
        /// Keys have the form "i(&lt;issuer&gt;)-s(&lt;hex serial&gt;)". Writes happen under a lock
        /// on this dictionary itself rather than a separate lock object.
        /// </summary>
        private Dictionary<string, X509Certificate2> issuerSerialCache = new Dictionary<string, X509Certificate2>();

        private string _storeName = null;

        private X509CertificateCache(string storeName) {
            _storeName = storeName;
        }

        /// <summary>
        /// A cache of certificates by issuer and serial number
        /// </summary>
        /// <param name="issuerName"></param>
        /// <param name="serialNumber">given in HEX</param>
        /// <returns>A certificate if found, null if not found</returns>
        public X509Certificate2 GetCertificateByIssuerSerial(string issuerName, string serialNumber) {
            X509Certificate2 cert = null;
            if (issuerName == null)
                throw new ArgumentNullException("issuerName");
            if (serialNumber == null)
                throw new ArgumentNullException("serialNumber");

            // For example, issuer "CN=Test" and serial "0A1B" give the key "i(CN=Test)-s(0A1B)".
            // The invariant culture keeps the key the same on every locale.
            string key = String.Format(CultureInfo.InvariantCulture, "i({0})-s({1})", issuerName, serialNumber);
            lock (issuerSerialCache) {
                issuerSerialCache.TryGetValue(key, out cert);
            }
            if (cert == null) {
                // The store is opened on each cache miss and closed in the finally block, even if
                // enumeration throws.
                X509Store store = new X509Store(this._storeName, WebServicesConfiguration.SecurityConfiguration.StoreLocation);
                store.Open(OpenFlags.ReadOnly);
                try {
                    X509Certificate2Collection certificates = store.Certificates;
                    bool found = false;
                    // The loop runs to the end instead of breaking, so every certificate except
                    // the returned one gets Reset and releases its handle.
                    foreach (X509Certificate2 c in certificates) {
                        // Both comparisons are ordinal and case-sensitive. The serial must be
                        // given in the same hex form that GetSerialNumberString returns. The first
                        // match wins.
                        if (!found && issuerName.Equals(c.IssuerName.Name) && serialNumber.Equals(c.GetSerialNumberString())) {
                            cert = c;
                            found = true;
                            // we still need to go through the rest of the certs to call Reset() on them
                        }
                        else {
                            c.Reset();
                        }
                    }
                }
                finally {
                    store.Close();
                }
                // Only hits are cached, so a missing certificate is searched for in the store
                // again next time.
                if (cert != null) {
                    lock (issuerSerialCache) {
                        // Another thread may have stored this key after the first check. The
                        // stored instance wins, so every caller shares one certificate object.
                        if (issuerSerialCache.ContainsKey(key))
                            cert = issuerSerialCache[key];
                        else
                            issuerSerialCache[key] = cert;
                    }
                }
            }
            return cert;
        }

        /// <summary>
        /// A cache of certificates by key identifier.
        /// </summary>
        /// <param name="keyId"></param>
        /// <returns></returns>
        public X509Certificate2 GetCertificateByKeyId(byte[] keyId) {
            X509Certificate2 certificate;
            // The wrapper gives the byte array value equality, so two arrays with the same bytes
            // find the same entry.
            ByteArrayWrapper wrapper = new ByteArrayWrapper(keyId);
            // The lookup and the store search both run under the lock, so concurrent misses for
            // one key do only one search.
            lock (_keyIdentifierCacheLock) {
                if (_keyIdentifierCache.Contains(wrapper)) {
                    certificate = _keyIdentifierCache[wrapper] as X509Certificate2;
                } else {
                    certificate = null;
                    X509Certificate2Collection certificates = X509Util.FindCertificateByKeyIdentifier(keyId, WebServicesConfiguration.SecurityConfiguration.StoreLocation, _storeName);
                    // Zero matches or several matches give null, and nothing is cached.
                    if (certificates != null && certificates.Count == 1)
                        certificate = certificates[0];

                    // need to have exactly one match for the key identifier
                    if (certificate != null) {
                        _keyIdentifierCache[wrapper] = certificate;
                    }
                }
            }
            return certificate;
        }

        /// <summary>
        /// A cache of certificates by exact subject name
        /// </summary>
        /// <param name="subjectName"></param>
        /// <returns></returns>
        public X509Certificate2Collection GetCertificateByExactSubjectName(string subjectName) {
            X509Certificate2Collection certificates;
            lock (_exactSubjectCacheLock) {
                if (_exactSubjectCache.Contains(subjectName)) {
                    certificates = _exactSubjectCache[subjectName] as X509Certificate2Collection;
                } else {
                    certificates = X509Util.FindCertificateBySubjectName(subjectName, WebServicesConfiguration.SecurityConfiguration.StoreLocation, _storeName);
                    if (certificates != null) {
                        _exactSubjectCache[subjectName] = certificates;
                    }
                }
            }
            return certificates;
        }

        /// <summary>
        /// Shared instances, one per store name. "AddressBook" is the Windows store name for other
        /// people's certificates.
        /// </summary>
        public static X509CertificateCache My = new X509CertificateCache("My");
        public static X509CertificateCache OtherPeople = new X509CertificateCache("AddressBook");
    }

    /// <summary>
    /// Wrapper to allow byte[]s to act as hash table keys - provides value equality
    /// and proper hash code generation.
    /// </summary>
    internal class ByteArrayWrapper {
        private byte[] _bytes = null;

        public ByteArrayWrapper(byte[] bytes) {
            this._bytes = bytes;
        }

        public override bool Equals(object obj) {
            // The exact type test means an instance of a subclass never equals a wrapper.
            if (obj == null || obj.GetType() != typeof(ByteArrayWrapper))
                return false;

            ByteArrayWrapper other = (ByteArrayWrapper)obj;
            return Utility.CompareArray(this._bytes, other._bytes);
        }

        public override int GetHashCode() {
            return Utility.GetHashCode(this._bytes);
        }
    }
}
