/*
 * Holds one custom poller: its ID, name, formula, intervals, and the pollers and assignments
 * linked to it. The constructor starts both lists empty, so code that adds to them needs no null
 * check unless a setter replaces a list.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.NPM.UnDP.Entities
{
    public class CustomPoller
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Formula { get; set; }

        public int? PollInterval { get; set; }
        public int DefaultPollInterval { get; set; }

        public bool IsTransformer { get; set; }

        public List<CustomPoller> Dependencies { get; set; }
        public List<CustomPollerAssignment> Assignments { get; set; }
        public string NetObjectPrefix { get; set; }

        public CustomPoller()
        {
            this.Dependencies = new List<CustomPoller>();
            this.Assignments = new List<CustomPollerAssignment>();
        }
    }
}
