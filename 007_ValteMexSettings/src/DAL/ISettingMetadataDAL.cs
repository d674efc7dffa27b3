/*
 * Contract for reading setting metadata records from the files of a directory.
 */
using System.Collections.Generic;

namespace ValteMex.Settings.DAL
{
    public interface ISettingMetadataDAL
    {
        IEnumerable<SettingMetadata> LoadFromDirectory(string path);
    }
}
