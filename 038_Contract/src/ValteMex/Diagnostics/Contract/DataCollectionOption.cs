/*
 * Serializable data shapes for collection options: each named option groups tasks, and each task
 * carries a checked flag and category names.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Diagnostics.Contract
{
    [Serializable]
    public class DataCollectionOption
    {
        public string Name { get; set; }
        public List<DataCollectionOptionTask> Tasks { get; set; }
    }

    [Serializable]
    public class DataCollectionOptionTask
    {
        public string Name { get; set; }
        public bool IsChecked { get; set; }
        public List<string> Categories { get; set; }
    }
}
