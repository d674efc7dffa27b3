/*
 * Contract for writing a batch of settings and reporting which names changed.
 */
using System.Collections.Generic;

namespace ValteMex.Settings
{
    internal interface ISettingUpdater
    {
        IEnumerable<string> Update(Dictionary<string, string> settings);
    }
}
