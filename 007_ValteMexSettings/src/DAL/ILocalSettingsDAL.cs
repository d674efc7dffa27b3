/*
 * Contract for loading and saving a flat name-to-value settings map and signaling when it changes.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Settings.DAL
{
    public interface ILocalSettingsDAL
    {
        Dictionary<string, string> Load();
        void Save(Dictionary<string, string> settings);

        DateTime GetFileLastWriteTime();

        event EventHandler Changed;
    }
}
