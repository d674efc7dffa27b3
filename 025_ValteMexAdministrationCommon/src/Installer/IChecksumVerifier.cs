/*
 * Contract for file checksum checks: a detailed verification model, the file hash as a string, or
 * a plain pass or fail answer.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IChecksumVerifier
    {
        ChecksumVerifierModel VerifyChecksum(string path, string checksum);
        string GetFileHashAsString(string path);
        bool IsChecksumCorrect(string path, string checksum);
    }
}
