/*
 * Serializable named group of data-collection task entries; Tasks stays null unless it is
 * assigned.
 */
namespace ValteMex.Administration.DiagnosticsService.Contract
{
    using System.Collections.Generic;

    [System.Serializable]
    public class DataCollectionOption
    {
        public string Name { get; set; }

        public List<DataCollectionOptionTask> Tasks { get; set; }
    }
}
