// Stands in for Microsoft.VisualStudio.Data.DataConnectionProperties of Visual Studio's data
// connection dialog library (not served by NuGet): a named property bag that parses and builds a
// connection string. Only the members its callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Microsoft.VisualStudio.Data
{
    public abstract class DataConnectionProperties
    {
        private readonly IComparer propertyNameComparer;
        private readonly char propertyNameValueSeparator;
        private readonly char propertyEntrySeparator;
        private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        protected DataConnectionProperties(IComparer propertyNameComparer, char propertyNameValueSeparator, char propertyEntrySeparator)
        {
            this.propertyNameComparer = propertyNameComparer ?? throw new ArgumentNullException(nameof(propertyNameComparer));
            this.propertyNameValueSeparator = propertyNameValueSeparator;
            this.propertyEntrySeparator = propertyEntrySeparator;
        }

        /// <summary>
        /// Whether properties other than the parsed ones may be added.
        /// </summary>
        public bool IsExtensible { get; set; }

        public virtual bool IsComplete => entries.Count > 0;

        public object this[string propertyName]
        {
            get => entries[IndexOf(propertyName, true)].Value;
            set
            {
                int index = IndexOf(propertyName, true);
                entries[index] = new KeyValuePair<string, object>(entries[index].Key, value);
            }
        }

        public bool Contains(string propertyName) => IndexOf(propertyName, false) >= 0;

        public void Add(string propertyName)
        {
            if (!IsExtensible)
                throw new InvalidOperationException("The connection properties are not extensible.");
            if (!Contains(propertyName))
                entries.Add(new KeyValuePair<string, object>(propertyName, null));
        }

        public void Reset() => entries.Clear();

        /// <summary>
        /// Replaces the properties with the entries of the string, e.g. "Data Source=srv;User ID=sa".
        /// </summary>
        public void Parse(string s)
        {
            Reset();
            foreach (string entry in (s ?? string.Empty).Split(new[] { propertyEntrySeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = entry.IndexOf(propertyNameValueSeparator);
                if (separator <= 0)
                    throw new FormatException("Invalid connection string entry: " + entry);
                string name = entry.Substring(0, separator).Trim();
                if (!Contains(name))
                    entries.Add(new KeyValuePair<string, object>(name, null));
                this[name] = entry.Substring(separator + 1).Trim();
            }
        }

        public string GetValueAsString(string propertyName) => Convert.ToString(this[propertyName]);

        public PropertyDescriptorCollection GetProperties()
        {
            return new PropertyDescriptorCollection(entries.Select(e => (PropertyDescriptor)new EntryDescriptor(e.Key)).ToArray());
        }

        public virtual string ToFullString()
        {
            return string.Join(propertyEntrySeparator.ToString(), entries.Select(e => e.Key + propertyNameValueSeparator + Convert.ToString(e.Value)));
        }

        /// <summary>
        /// Checks that the properties are complete; derived classes try the connection.
        /// </summary>
        public virtual void Test()
        {
            if (!IsComplete)
                throw new InvalidOperationException("The connection properties are not complete.");
        }

        private int IndexOf(string propertyName, bool required)
        {
            int index = entries.FindIndex(e => propertyNameComparer.Compare(e.Key, propertyName) == 0);
            if (index < 0 && required)
                throw new KeyNotFoundException("No connection property " + propertyName);
            return index;
        }

        private class EntryDescriptor : PropertyDescriptor
        {
            public EntryDescriptor(string name) : base(name, null) { }
            public override Type ComponentType => typeof(DataConnectionProperties);
            public override bool IsReadOnly => false;
            public override Type PropertyType => typeof(object);
            public override bool CanResetValue(object component) => false;
            public override object GetValue(object component) => ((DataConnectionProperties)component)[Name];
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => ((DataConnectionProperties)component)[Name] = value;
            public override bool ShouldSerializeValue(object component) => true;
        }
    }
}
