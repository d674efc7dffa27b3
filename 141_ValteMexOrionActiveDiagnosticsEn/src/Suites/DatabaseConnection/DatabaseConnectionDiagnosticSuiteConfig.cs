/*
 * Holds settings for the database connection diagnostic suite in XML-serializable form: a
 * suspended-process threshold, a select record count, warning and failure millisecond thresholds
 * for nodes, pollers and interfaces, and a cycle count with its caption.
 */
using System;
using System.Xml.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.DatabaseConnection
{
    [Serializable]
    public class DatabaseConnectionDiagnosticSuiteConfig
    {
        [XmlElement("SuspendedProcessWarnThresholdMilliseconds")]
        public int SuspendedProcessWarnThresholdMilliseconds { get; set; }
        [XmlElement("SelectRecords")]
        public int SelectRecords { get; set; }
        [XmlElement("NodesWarningMs")]
        public int NodesWarningMs { get; set; }
        [XmlElement("NodesFailureMs")]
        public int NodesFailureMs { get; set; }
        [XmlElement("PollersWarningMs")]
        public int PollersWarningMs { get; set; }
        [XmlElement("PollersFailureMs")]
        public int PollersFailureMs { get; set; }
        /// <summary>
        /// The attribute fixes the element name, so renaming the property does not change the XML
        /// element it reads or writes.
        /// </summary>
        [XmlElement("InterfcaceWarningMs")]
        public int InterfcaceWarningMs { get; set; }
        [XmlElement("InterfaceFailureMs")]
        public int InterfaceFailureMs { get; set; }
        [XmlElement("NoOfCycles")]
        public int NoOfCycles { get; set; }
        [XmlElement("NoOfCyclesCaption")]
        public string NoOfCyclesCaption { get; set; }
    }
}
