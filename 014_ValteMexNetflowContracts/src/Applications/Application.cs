/*
 * Models an application by name, an optional ID, a protocol setting, and lists of ports and IP
 * groups. Its display names and clone are derived from these. No ID exists until one is assigned,
 * which IsNew reports, and reading ID before then throws. The number of ports decides whether the
 * display names include MapTo.
 */
using System;
using System.Collections.Generic;
using ValteMex.Netflow.Utils;


namespace ValteMex.Netflow.Contracts.Applications
{
    public class Application : ICloneable
    {
        /// <summary>
        /// Null means the application has not been given an ID yet; both IsNew and Clone depend on
        /// this.
        /// </summary>
        private int? _id = null;
        private readonly List<ApplicationPort> _ports = new List<ApplicationPort>();
        private readonly List<ApplicationGroup> _ipgroups = new List<ApplicationGroup>();

        public Application()
        {
            _id = null;
            // Both constructors default to TCP and UDP together.
            Protocols = ApplicationProperties.ApplicationProtocol.Both;
        }

        public Application(int id)
        {
            _id = id;
            Protocols = ApplicationProperties.ApplicationProtocol.Both;
        }

        public int ID
        {
            // Reading Value on an empty nullable throws InvalidOperationException, so check IsNew
            // before reading ID.
            get { return _id.Value; }
            set { _id = value; }
        }

        public bool IsNew
        {
            get { return !_id.HasValue; }
        }

        public string Name { get; set; }

        public string FullName
        {
            get
            {
                // Applications with zero or one port prefix MapTo, e.g. MapTo 80 and Name "web"
                // give "80 - web"; multi-port applications show Name alone.
                return IsMultiPort ? Name : string.Format("{0} - {1}", MapTo, Name);
            }
        }

        public string FullNameTruncated
        {
            get
            {
                // Makes the same choice as FullName, but MapTo goes in parentheses after the name,
                // e.g. "web (80)", before StringHelper shortens the text.
                return StringHelper.TruncateLongText(IsMultiPort ? Name : string.Format("{0} ({1})", Name, MapTo));
            }
        }

        public bool Enabled { get; set; }

        public int MapTo { get; set; }

        public bool IsMultiPort
        {
            // True only with two or more ports; zero ports counts as single-port.
            get { return _ports.Count > 1; }
        }

        public ApplicationProperties.ApplicationProtocol Protocols { get; set; }

        public List<ApplicationPort> Ports
        {
            get { return _ports; }
        }

        public List<ApplicationGroup> IPGroups
        {
            get { return _ipgroups; }
        }

        public object Clone()
        {
            // Copies the ID only when one exists, so a new application stays new in the clone.
            Application clone = IsNew ? new Application() : new Application { ID = ID };

            clone.Name = Name;
            clone.Enabled = Enabled;
            clone.MapTo = MapTo;
            clone.Protocols = Protocols;
            // ApplicationPort and ApplicationGroup are structs, so AddRange fills the clone's own
            // lists with independent copies.
            clone.Ports.AddRange(Ports);
            clone.IPGroups.AddRange(IPGroups);

            return clone;
        }
    }
}
