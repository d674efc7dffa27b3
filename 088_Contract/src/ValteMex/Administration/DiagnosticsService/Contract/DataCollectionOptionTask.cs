/*
 * Serializable task entry holding a name, a checked flag and category strings; Categories stays
 * null unless it is assigned.
 */
namespace ValteMex.Administration.DiagnosticsService.Contract
{
    using System.Collections.Generic;

    [System.Serializable]
    public class DataCollectionOptionTask
    {
        public string Name { get; set; }

        public bool IsChecked { get; set; }

        public List<string> Categories { get; set; }
    }
}
