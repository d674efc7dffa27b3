/*
 * Samples Windows performance counters described by XML nodes and renders each sample as CSV text.
 * GetCounter builds the subclass chosen by the node's Type attribute and copies the category,
 * counter and instance settings onto it. The caller then calls Run, which calls the subclass's
 * QueryCounter at most twice depending on Span, and reads the lines back through ToString. Each
 * subclass resolves instance names its own way. They all go through GetPeformanceCounter, which
 * caches one PerformanceCounter per category, counter and instance, and through ProcessCounter,
 * which appends one line per sample to the shared result text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    internal abstract class Counter
    {
        public string CategoryName { get; set; }
        public string CounterName { get; set; }
        public bool CounterNameIsRegex { get; set; }
        public string InstanceName { get; set; }
        /// <summary>
        /// Interval from the Timespan attribute. Zero, the default when the attribute is absent,
        /// makes the counter one-shot; otherwise NeedToQuery resets it to zero at the second query,
        /// which ends processing.
        /// </summary>
        public TimeSpan Span { get; set; }

        /// <summary>
        /// CSV lines from the latest query, joined by Environment.NewLine. It is cleared before
        /// each query, so ToString never mixes two samples.
        /// </summary>
        private string _result;
        private DateTime _lastQueryTime;
        private bool _queriedOnce;
        private bool _doneProcessing;

        /// <summary>
        /// Keyed by the plain concatenation of category, counter and instance. Entries live as long
        /// as this Counter and are reused by every later query.
        /// </summary>
        private readonly Dictionary<string, PerformanceCounter> _performanceCounters =
            new Dictionary<string, PerformanceCounter>();

        /// <summary>
        /// One culture instance shared by every Counter. A constructed CultureInfo has a writable
        /// NumberFormat, which SetNumberFormatInfoDecimalDigits changes for all counters at once.
        /// </summary>
        protected static CultureInfo _currentCultureInfoInstance = new CultureInfo(CultureInfo.CurrentCulture.Name);

        /// <summary>
        /// Each subclass looks up its counters here and feeds each one to ProcessCounter; only Run
        /// calls it.
        /// </summary>
        protected abstract void QueryCounter();

        protected void SetNumberFormatInfoDecimalDigits(int digits)
        {
            _currentCultureInfoInstance.NumberFormat.NumberDecimalDigits = digits;
        }

        private enum CounterType
        {
            Static,
            Pid,
            Sequence,
            MachineName,
            AllInstances
        }

        /// <summary>
        /// The Type, CategoryName, InstanceName and CounterName attributes must exist, or the
        /// .Value access throws NullReferenceException.
        /// </summary>
        public static Counter GetCounter(XmlNode node)
        {
            Counter counter;

            // Parsing ignores case, so Type="pid" selects Pid. An unknown name throws
            // ArgumentException, while a numeric string outside the enum, such as "7", parses and
            // falls to the default branch.
            var type = (CounterType)Enum.Parse(typeof (CounterType), node.Attributes["Type"].Value, true);
            switch (type)
            {
                case CounterType.Sequence:
                    counter = new SequenceCounter();
                    break;

                case CounterType.MachineName:
                    counter = new MachineNameCounter();
                    break;

                case CounterType.Pid:
                    counter = new PidCounter();
                    break;

                case CounterType.Static:
                    counter = new StaticCounter();
                    break;

                case CounterType.AllInstances:
                    counter = new AllInstancesCounter();
                    break;

                default:
                    counter = new StaticCounter();
                    break;
            }

            counter.CategoryName = node.Attributes["CategoryName"].Value;
            counter.InstanceName = node.Attributes["InstanceName"].Value;
            counter.CounterName = node.Attributes["CounterName"].Value;
            
            counter.CounterNameIsRegex = false;
            if (node.Attributes["CounterNameIsRegex"] != null)
            {
                bool counterNameIsRegex;
                // Any value bool.TryParse cannot read as true leaves counterNameIsRegex false.
                bool.TryParse(node.Attributes["CounterNameIsRegex"].Value, out counterNameIsRegex);
                counter.CounterNameIsRegex = counterNameIsRegex;
            }

            if (node.Attributes["Timespan"] != null)
            {
                // Timespan is in milliseconds and is parsed with the current culture, so "1500"
                // gives a 1.5 second span; text that does not parse throws FormatException.
                counter.Span = TimeSpan.FromMilliseconds(double.Parse(node.Attributes["Timespan"].Value));
            }
            return counter;
        }

        public void Run()
        {
            // Once done, Run returns at once and ToString keeps returning the last query's lines.
            if (_doneProcessing)
            {
                return;
            }

            if (NeedToQuery())
            {
                // Cleared first because ProcessCounter appends to _result.
                _result = string.Empty;
                QueryCounter();

                // The timestamp is taken after the query, so the next interval starts when
                // sampling finished.
                _lastQueryTime = DateTime.Now;
                _queriedOnce = true;
            }

            // Trace with Timespan=1000: Run at 0 ms queries, Run at 400 ms skips, and Run at 1100
            // ms queries while NeedToQuery sets Span to zero. This check then ends processing.
            if (Span.TotalMilliseconds == 0)
            {
                _doneProcessing = true;
            }
        }

        /// <summary>
        /// Returns true on the first call, and afterwards only when the time since the last query
        /// has reached Span.
        /// </summary>
        private bool NeedToQuery()
        {
            bool retVal = false;

            if (_queriedOnce)
            {
                TimeSpan ts = DateTime.Now - _lastQueryTime;
                if (ts.TotalMilliseconds >= Span.TotalMilliseconds)
                {
                    // Zeroing Span here makes Run set _doneProcessing right after this query.
                    Span = new TimeSpan(0);
                    retVal = true;
                }
                else
                {
                    Span.Subtract(ts);
                }
            }
            else
            {
                retVal = true;
            }
            return retVal;
        }

        public override string ToString()
        {
            return _result;
        }

        /// <summary>
        /// A triple seen before returns the same object. Counters calculated from two samples need
        /// this, because NextValue on a fresh PerformanceCounter has no earlier sample and returns
        /// 0.
        /// </summary>
        protected PerformanceCounter GetPeformanceCounter(string category, string counter, string instance)
        {
            // This ensures that the performance counter is bound to the appropriate PerfInstanceData
            // for each instance, which means that BaseCounter values will be calculated properly.
            string key = category + counter + instance;

            PerformanceCounter pCounter;
            if (_performanceCounters.ContainsKey(key))
            {
                pCounter = _performanceCounters[key];
            }
            else
            {
                pCounter = new PerformanceCounter(category, counter, instance);
                _performanceCounters[key] = pCounter;
            }

            return pCounter;
        }

        /// <summary>
        /// Reads one sample and appends a line of the form category,counter,instance,"value". Whole
        /// numbers use the N format with zero decimals, so 1234567 becomes 1,234,567 under an en-US
        /// culture. Fractional values such as 3.5 use float's default formatting.
        /// </summary>
        protected void ProcessCounter(PerformanceCounter item)
        {
            string result;

            // NextValue throws InvalidOperationException when the instance does not exist, and the
            // subclasses catch it.
            float val = item.NextValue();
            if (val == (int) val)
            {
                // This changes the shared culture, so the N format below prints no fraction
                // digits.
                SetNumberFormatInfoDecimalDigits(0);
                result = string.Format("{0},{1},{2},\"{3}\"", item.CategoryName, item.CounterName, item.InstanceName,
                    val.ToString("N", _currentCultureInfoInstance.NumberFormat));
            }
            else
            {
                result = string.Format("{0},{1},{2},\"{3}\"", item.CategoryName, item.CounterName, item.InstanceName,
                    val);
            }

            // The first line is stored as is and later lines are joined with Environment.NewLine,
            // so there is no trailing newline.
            if (string.IsNullOrEmpty(_result))
            {
                _result = result;
            }
            else
            {
                _result = _result + Environment.NewLine + result;
            }
        }

        /// <summary>
        /// counterName is matched as a regular expression anywhere in each counter name of the
        /// instance. For example, "Bytes" selects both "Bytes Sent/sec" and "Bytes Received/sec"
        /// unless it is anchored with ^ and $. Each match is sampled through the cache, not through
        /// the enumerated object.
        /// </summary>
        protected void ListInstances(PerformanceCounterCategory category, string instanceName, string counterName)
        {
            foreach (PerformanceCounter counter in category.GetCounters(instanceName))
            {
                try
                {
                    if (Regex.IsMatch(counter.CounterName, counterName))
                    {
                        ProcessCounter(GetPeformanceCounter(category.CategoryName, counter.CounterName, instanceName));
                    }
                }
                finally
                {
                    // The enumerated counters serve only for the name test. Disposing them in
                    // finally also covers a regex pattern that throws ArgumentException.
                    counter.Dispose();
                }
            }
        }
    }

    internal class StaticCounter : Counter
    {
        /// <summary>
        /// Samples exactly the configured instance, or every counter of that instance whose name
        /// matches the pattern.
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
                    PerformanceCounter item = GetPeformanceCounter(CategoryName, CounterName, InstanceName);
                    ProcessCounter(item);
                }
            }
            catch (InvalidOperationException)
            {
                // OK: Counter not found
            }
        }
    }

    internal class SequenceCounter : Counter
    {
        /// <summary>
        /// Samples InstanceName and then InstanceName#1, #2 and so on, the suffix form Windows
        /// gives instances that share a name. With CounterNameIsRegex only the unsuffixed instance
        /// is read.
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
                    PerformanceCounter item = GetPeformanceCounter(CategoryName, CounterName, InstanceName);
                    ProcessCounter(item);

                    int instance = 1;
                    // The loop has no exit condition and ends only through the
                    // InvalidOperationException caught below, which comes once a suffix has no
                    // instance; lines appended before that stay in the result.
                    while (true)
                    {
                        // With InstanceName w3wp this yields w3wp#1, then w3wp#2.
                        string instance2 = String.Format("{0}#{1}", InstanceName, instance);
                        item = GetPeformanceCounter(CategoryName, CounterName, instance2);
                        ProcessCounter(item);
                        instance++;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // OK: Counter not found
            }
        }
    }

    internal class MachineNameCounter : Counter
    {
        /// <summary>
        /// Example: on machine HOST1 with InstanceName App, the instance looked up is HOST1\App.
        /// </summary>
        protected override void QueryCounter()
        {
            try
            {
                // Instance names in this category are prefixed with the machine name; InstanceName
                // itself is left as configured, so each query prefixes it once.
                var instanceName = System.Environment.MachineName + "\\" + InstanceName;

                if (CounterNameIsRegex)
                {
                    var category = new PerformanceCounterCategory(CategoryName);
                    ListInstances(category, instanceName, CounterName);
                }
                else
                {
                    PerformanceCounter item = GetPeformanceCounter(CategoryName, CounterName, instanceName);
                    ProcessCounter(item);
                }
            }
            catch (InvalidOperationException)
            {
                // OK: Counter not found
            }
        }
    }

    internal class PidCounter : Counter
    {
        /// <summary>
        /// Treats InstanceName as a process name and reads the instance "pid N" for each running
        /// process of that name, for example "pid 4312". With no such process the result stays
        /// empty. The catch is outside the loop, so an exception for one process skips the
        /// remaining ones.
        /// </summary>
        protected override void QueryCounter()
        {
            try
            {
                // GetProcessesByName takes the process name without its file extension.
                foreach (var p in Process.GetProcessesByName(InstanceName))
                {
                    var instance = String.Format("pid {0}", p.Id);
                    if (CounterNameIsRegex)
                    {
                        var category = new PerformanceCounterCategory(CategoryName);
                        ListInstances(category, instance, CounterName);
                    }
                    else
                    {
                        PerformanceCounter item = GetPeformanceCounter(CategoryName, CounterName, instance);
                        ProcessCounter(item);
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // OK: Counter not found
            }
        }
    }

    internal class AllInstancesCounter : Counter
    {
        /// <summary>
        /// Walks every instance name of the category and keeps those that match InstanceName as an
        /// unanchored regular expression; an empty InstanceName keeps them all.
        /// </summary>
        protected override void QueryCounter()
        {
            try
            {
                var category = new PerformanceCounterCategory(CategoryName);
                foreach (String instance in category.GetInstanceNames())
                {
                    // This inner catch makes a missing counter skip only its own instance. The
                    // outer catch covers a category that does not exist, where GetInstanceNames
                    // throws.
                    try
                    {
                        if (!string.IsNullOrEmpty(InstanceName) && !Regex.IsMatch(instance, InstanceName))
                        {
                            continue;
                        }

                        if (CounterNameIsRegex)
                        {
                            ListInstances(category, instance, CounterName);
                        }
                        else
                        {
                            PerformanceCounter item = GetPeformanceCounter(CategoryName, CounterName, instance);
                            ProcessCounter(item);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // OK: Counter not found
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // OK: Counter not found
            }
        }
    }
}
