/*
 * Identifiers for individual store diagnostics: store file presence and size, open, read,
 * checksums, decryption, registry key checks, hash comparison, writes, format validation, license
 * listing and mutex acquisition. Members take default values from 0 in declaration order.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis
{
    internal enum DiagnosticTest
    {
        LicenseStoreFileExists,
        LicenseStoreFileHasNonZeroSize,
        OpenStoreFile,
        ReadStoreFile,
        ProtectedStoreChecksum,
        UnprotectedStoreChecksum,
        DecryptStore,
        OpenRegistryKey,
        ReadRegistryKey,
        RegistryKeyNotEmpty,
        ReadRegistryHashTestRun,
        CompareHashes,
        WriteStoreFile,
        WriteRegistryKey,
        ValidateStoreFileFormat,
        ValidateRegistryDataFormat,
        ListLicenses,
        ObtainMutex,
    }
}
