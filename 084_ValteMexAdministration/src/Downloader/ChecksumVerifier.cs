/*
 * Verifies files against expected SHA-256 checksums. VerifyChecksum checks that the file exists,
 * hashes its contents through ComputeHash and renders the hash as uppercase hex with
 * GetFileHashAsString. It then compares that text to the expected value ignoring case and returns
 * a status with a message for each failure kind. IsChecksumCorrect reduces that result to true
 * only for CorrectChecksum.
 */
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using System.Security.Cryptography;
using SystemInterface.IO;

namespace ValteMex.Administration.Downloader;

public class ChecksumVerifier : IChecksumVerifier
{
    private readonly IFile file;
    private readonly ILogger logger;

    public ChecksumVerifier(IFile file, Func<Type, ILogger> loggerFactory)
    {
        Require.NotNull(file, nameof (file));
        Require.NotNull(loggerFactory, nameof (loggerFactory));
        this.file = file;
        this.logger = loggerFactory(this.GetType());
    }

    public ChecksumVerifierModel VerifyChecksum(string path, string checksum)
    {
        string fileHashAsString;
        if (!this.file.Exists(path))
        {
            string msg = "can't compute checksum for file " + path + " because file does not exist";
            this.logger.Debug(msg);
            return new ChecksumVerifierModel(ChecksumVerificationStatus.MissingFile, msg);
        }
        // Read or hash failures are logged with the exception and reported as
        // CannotComputeChecksum instead of being thrown.
        try
        {
            fileHashAsString = this.GetFileHashAsString(path);
        }
        catch (Exception ex)
        {
            string msg = "can't compute checksum for file " + path;
            this.logger.Error(msg, ex);
            return new ChecksumVerifierModel(ChecksumVerificationStatus.CannotComputeChecksum, msg);
        }
        this.logger.Debug(("Computed SHA256 hash for " + path + " is: " + fileHashAsString + ", comparing to " + checksum));
        // Ordinal ignore-case comparison, so a lowercase expected value matches; a null expected
        // checksum never matches and yields InvalidChecksum.
        if (!string.Equals(fileHashAsString, checksum, StringComparison.OrdinalIgnoreCase))
        {
            string msg = "the invalid checksum: " + checksum + " for file " + path;
            this.logger.Info(msg);
            return new ChecksumVerifierModel(ChecksumVerificationStatus.InvalidChecksum, msg);
        }
        return new ChecksumVerifierModel(ChecksumVerificationStatus.CorrectChecksum, null);
    }

    /// <summary>
    /// Each byte becomes two uppercase hex digits, e.g. 0x0A gives 0A, so a 32-byte SHA-256 hash
    /// yields 64 characters.
    /// </summary>
    public string GetFileHashAsString(string path)
    {
        byte[] hash = this.ComputeHash(path);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        foreach (byte num in hash)
            stringBuilder.Append(num.ToString("X2"));
        return stringBuilder.ToString();
    }

    public bool IsChecksumCorrect(string path, string checksum) => this.VerifyChecksum(path, checksum).Status == ChecksumVerificationStatus.CorrectChecksum;

    private byte[] ComputeHash(string path)
    {
        using (IFileStream fileStream = this.file.OpenRead(path))
        {
            using (SHA256CryptoServiceProvider cryptoServiceProvider = new SHA256CryptoServiceProvider())
                return cryptoServiceProvider.ComputeHash(fileStream.StreamInstance);
        }
    }
}
