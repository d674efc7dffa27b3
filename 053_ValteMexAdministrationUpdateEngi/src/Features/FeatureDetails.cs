/*
 * Data holder for one feature: its identity, version and display text, selection and visibility
 * flags, and condition messages.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.UpdateEngine.Features
{
    public class FeatureDetails
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Version Version { get; set; }
        public string DisplayVersion { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so a selection can be left unset, which is a separate state from true or
        /// false.
        /// </summary>
        public bool? IsSelected { get; set; }
        public bool IsHidden { get; set; }
        public List<string> ConditionMessages { get; set; }
    }
}
