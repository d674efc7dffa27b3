/*
 * Samples Windows performance counters described by XML nodes and renders each reading as a CSV
 * line of category, counter, instance and quoted value. GetCounter picks a Counter subclass from
 * the Type attribute. Each subclass decides how instance names are formed, then reads values
 * through the shared GetPeformanceCounter cache and ProcessCounter. Callers call Run repeatedly
 * and read ToString. A counter without a Timespan is sampled once; one with a Timespan is sampled,
 * then sampled again after that span has passed, and the second result replaces the first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    abstract class Counter
    {
        private enum CounterType
        {
            Static,
            Pid,
            Sequence,
            MachineName,
            AllInstances
        }

        /// <summary>
        /// Holds the accumulated CSV lines of the latest query; it is reset before each query and
        /// returned by ToString.
        /// </summary>
        private string _result;

        public string CategoryName { get; set; }

        public string CounterName { get; set; }

        public bool CounterNameIsRegex { get; set; }

        public string InstanceName { get; set; }

        public TimeSpan Span { get; set; }

        private DateTime _lastQueryTime;

        /// <summary>
        /// Keeps each PerformanceCounter alive between queries, so the second sample comes from the
        /// same object as the first. Counters computed from two successive readings need this.
        /// </summary>
        private readonly Dictionary<string, PerformanceCounter> _performanceCounters = new Dictionary<string, PerformanceCounter>();

        /// <summary>
        /// Shared by every Counter instance; ProcessCounter sets its decimal digits to zero before
        /// formatting whole numbers.
        /// </summary>
        protected static CultureInfo _currentCultureInfoInstance = new CultureInfo(CultureInfo.CurrentCulture.Name);

        protected void SetNumberFormatInfoDecimalDigits(int digits)
        {
            _currentCultureInfoInstance.NumberFormat.NumberDecimalDigits = digits;
        }

        /// <summary>
        /// The Type, CategoryName, InstanceName and CounterName attributes must be present. Type is
        /// parsed ignoring case. An unknown name makes Enum.Parse throw, while a numeric string
        /// outside the named values, such as "7", falls to the default StaticCounter.
        /// </summary>
        public static Counter GetCounter(XmlNode node)
        {
            var typeName = node.Attributes["Type"].Value;

            Counter c;
            switch ((CounterType)Enum.Parse(typeof(CounterType), typeName, true))
            {
                case CounterType.Sequence:
                    c = new SequenceCounter();
                    break;
                case CounterType.MachineName:
                    c = new MachineNameCounter();
                    break;
                case CounterType.Pid:
                    c = new PidCounter();
                    break;
                case CounterType.Static:
                    c = new StaticCounter();
                    break;
                case CounterType.AllInstances:
                    c = new AllInstancesCounter();
                    break;
                default:
                    c = new StaticCounter();
                    break;
            }

            c.CategoryName = node.Attributes["CategoryName"].Value;
            c.InstanceName = node.Attributes["InstanceName"].Value;
            c.CounterName = node.Attributes["CounterName"].Value;

            c.CounterNameIsRegex = false;
            if (node.Attributes["CounterNameIsRegex"] != null)
            {
                bool isCounterRegex;
                // A value that cannot be parsed leaves the flag false.
                bool.TryParse(node.Attributes["CounterNameIsRegex"].Value, out isCounterRegex);
                c.CounterNameIsRegex = isCounterRegex;
            }

            if (node.Attributes["Timespan"] != null)
            {
                // Timespan is in milliseconds, so "1000" gives one second; without the attribute,
                // Span stays zero and the counter is sampled once.
                c.Span = TimeSpan.FromMilliseconds(double.Parse(node.Attributes["Timespan"].Value));
            }

            return c;
        }

        private bool _queriedOnce;

        private bool _doneProcessing;

        /// <summary>
        /// Trace with Span 1000 ms. The first call queries. A call 400 ms later queries nothing. A
        /// call at 1100 ms sets Span to zero, queries again and marks the counter done, so every
        /// later call returns at once.
        /// </summary>
        public void Run()
        {
            if (_doneProcessing)
            {
                return;
            }
            if (NeedToQuery())
            {
                _result = string.Empty;
                QueryCounter();
                _lastQueryTime = DateTime.Now;
                _queriedOnce = true;
            }

            if (Span.TotalMilliseconds == 0)
            {
                _doneProcessing = true;
            }
        }

        private bool NeedToQuery()
        {
            bool needToQuery = false;
            if (_queriedOnce)
            {
                var elapsedSinceLastQuery = (DateTime.Now - _lastQueryTime);
                if (elapsedSinceLastQuery.TotalMilliseconds >= Span.TotalMilliseconds)
                {
                    // Zeroing Span here is what lets Run mark the counter done after this second
                    // query.
                    Span = new TimeSpan(0);
                    needToQuery = true;
                }
                else
                {
                    Span.Subtract(elapsedSinceLastQuery);
                }
            }
            else
            {
                needToQuery = true;
            }

            return needToQuery;
        }

        public override string ToString()
        {
            return _result;
        }

        protected abstract void QueryCounter();

        protected PerformanceCounter GetPeformanceCounter(string category, string counter, string instance)
        {
            // The key is category, counter and instance joined with no separator.
            var key = category + counter + instance;
            PerformanceCounter performanceCounter;
            if (_performanceCounters.ContainsKey(key))
            {
                performanceCounter = _performanceCounters[key];
            }
            else
            {
                performanceCounter = new PerformanceCounter(category, counter, instance);
                _performanceCounters[key] = performanceCounter;
            }

            return performanceCounter;
        }

        protected void ProcessCounter(PerformanceCounter item)
        {
            string line;

            var value = item.NextValue();
            // Whole numbers are formatted with "N" and zero decimals in the current culture, so
            // 1234 prints as "1,234" under en-US. Fractional values use the default float text.
            // Either way the value is quoted, so group separators stay inside one CSV field.
            if (value == (int)value) // if value type is integer we specify 0 decimal digit in output
            {
                SetNumberFormatInfoDecimalDigits(0);
                line = String.Format("{0},{1},{2},\"{3}\"", item.CategoryName, item.CounterName, item.InstanceName,
                                   value.ToString("N", _currentCultureInfoInstance.NumberFormat));
            }
            else
            {
                line = String.Format("{0},{1},{2},\"{3}\"", item.CategoryName, item.CounterName, item.InstanceName, value);
            }

            // Lines are joined with newlines, so one query can yield many lines.
            if (string.IsNullOrEmpty(_result))
            {
                _result = line;
            }
            else
            {
                _result += Environment.NewLine + line;
            }
        }

        protected void ListInstances(PerformanceCounterCategory category,
                                     string instanceName,
                                     string counterName)
        {
            // Counter names are matched as unanchored regular expressions, so "Bytes" selects both
            // "Bytes Received/sec" and "Bytes Sent/sec". Each enumerated counter is disposed, and
            // matching ones are read through the cache instead.
            var counters = category.GetCounters(instanceName);

            foreach (PerformanceCounter item in counters)
            {
                try
                {
                    if (Regex.IsMatch(item.CounterName, counterName))
                    {
                        ProcessCounter(GetPeformanceCounter(category.CategoryName, item.CounterName, instanceName));
                    }
                }
                finally
                {
                    item.Dispose();
                }
            }
        }
    }

    class StaticCounter : Counter
    {
        /// <summary>
        /// Reads one named instance, or every counter of that instance whose name matches the
        /// pattern. InvalidOperationException is swallowed, leaving the result empty or partial;
        /// other exceptions propagate to the caller of Run.
        /// </summary>
        protected override void QueryCounter()
        {
            try
            {
                if (CounterNameIsRegex)
                {
                    var category = new PerformanceCounterCategory(CategoryName);
                    ListInstances(category, InstanceName, CounterName);
                }
                else
                {
                    var item = GetPeformanceCounter(CategoryName, CounterName, InstanceName);
                    ProcessCounter(item);
                }
            }

            catch (InvalidOperationException)
            {
            }
        }
    }

    class SequenceCounter : Counter
    {
        protected override void QueryCounter()
        {
            try
            {
                if (CounterNameIsRegex)
                {
                    var category = new PerformanceCounterCategory(CategoryName);
                    ListInstances(category, InstanceName, CounterName);
                }
                else
                {
                    var item = GetPeformanceCounter(CategoryName, CounterName, InstanceName);
                    ProcessCounter(item);

                    // Reads the numbered sibling instances "name#1", "name#2" and so on. The loop
                    // has no exit of its own: only an exception ends it. An
                    // InvalidOperationException, such as one raised for the first instance number
                    // that is not there, is swallowed, and the lines gathered so far are kept.
                    var index = 1;

                    while (true)
                    {
                        var sequenceInstanceName = String.Format("{0}#{1}", InstanceName, index);

                        item = GetPeformanceCounter(CategoryName, CounterName, sequenceInstanceName);

                        ProcessCounter(item);

                        ++index;
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }
        }
    }

    class MachineNameCounter : Counter
    {
        protected override void QueryCounter()
        {
            try
            {
                // Prefixes the instance name with the machine name and a backslash, giving e.g.
                // "HOST01\web".
                var instanceName = Environment.MachineName + "\\" + InstanceName;

                if (CounterNameIsRegex)
                {
                    var category = new PerformanceCounterCategory(CategoryName);
                    ListInstances(category, instanceName, CounterName);
                }
                else
                {
                    var item = GetPeformanceCounter(CategoryName, CounterName, instanceName);
                    ProcessCounter(item);
                }
            }

            catch (InvalidOperationException)
            {
            }
        }
    }

    class PidCounter : Counter
    {
        protected override void QueryCounter()
        {
            try
            {
                // InstanceName is a process name here, and each matching process is read under the
                // instance "pid <id>", such as "pid 4120". With no matching process, the result
                // stays empty.
                var procs = Process.GetProcessesByName(InstanceName);

                foreach (Process proc in procs)
                {
                    var instance = string.Format("pid {0}", proc.Id);

                    if (CounterNameIsRegex)
                    {
                        var category = new PerformanceCounterCategory(CategoryName);
                        ListInstances(category, instance, CounterName);
                    }
                    else
                    {
                        var item = GetPeformanceCounter(CategoryName, CounterName, instance);
                        ProcessCounter(item);
                    }
                }
            }

            catch (InvalidOperationException)
            {
            }
        }
    }

    class AllInstancesCounter : Counter
    {
        protected override void QueryCounter()
        {
            try
            {
                var category = new PerformanceCounterCategory(CategoryName);
                var instanceNames = category.GetInstanceNames();
                foreach (var instanceName in instanceNames)
                {
                    // The per-instance try lets a failing instance be skipped without losing the
                    // others.
                    try
                    {
                        // InstanceName acts as a regular-expression filter over the category's
                        // instances; an empty one keeps them all.
                        if (!string.IsNullOrEmpty(InstanceName) && (!Regex.IsMatch(instanceName, InstanceName)))
                        {
                            // Instance Name does not match.
                            continue;
                        }

                        if (CounterNameIsRegex)
                        {
                            ListInstances(category, instanceName, CounterName);
                        }
                        else
                        {
                            var item = GetPeformanceCounter(CategoryName, CounterName, instanceName);
                            ProcessCounter(item);
                        }
                    }

                    catch (InvalidOperationException)
                    {
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
