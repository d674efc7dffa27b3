/*
 * Abstracts reading database information from an MSP patch file.
 */
namespace ValteMex.Administration.Utils
{
    public interface IMspInfoReader
    {
        MspDatabaseInfo GetMspInfo(string mspFileName);
    }
}
