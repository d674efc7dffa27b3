// Stands in for the SystemWrapper/SystemInterface library's wrappers of System.Environment,
// System.DateTime, System.Console, System.Threading.Thread, System.Configuration,
// System.Reflection, System.Diagnostics and System.Xml: each call goes to the wrapped class.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace SystemInterface
{
    public interface IEnvironment
    {
        bool Is64BitOperatingSystem { get; }

        bool Is64BitProcess { get; }

        int ProcessorCount { get; }

        string GetFolderPath(Environment.SpecialFolder folder);

        string GetEnvironmentVariable(string variable);

        void Exit(int exitCode);
    }

    public interface IDateTime
    {
        DateTime Now { get; }

        IDateTime UtcNow { get; }

        /// <summary>
        /// The wrapped value (the current time for a wrapper made without one).
        /// </summary>
        DateTime DateTimeInstance { get; }
    }

    public interface IConsole
    {
        void WriteLine(string value);
    }
}

namespace SystemWrapper
{
    using SystemInterface;

    public class EnvironmentWrap : IEnvironment
    {
        public bool Is64BitOperatingSystem => Environment.Is64BitOperatingSystem;

        public bool Is64BitProcess => Environment.Is64BitProcess;

        public int ProcessorCount => Environment.ProcessorCount;

        public string GetFolderPath(Environment.SpecialFolder folder) => Environment.GetFolderPath(folder);

        public string GetEnvironmentVariable(string variable) => Environment.GetEnvironmentVariable(variable);

        public void Exit(int exitCode) => Environment.Exit(exitCode);
    }

    public class DateTimeWrap : IDateTime
    {
        private readonly DateTime? instance;

        public DateTimeWrap()
        {
        }

        public DateTimeWrap(DateTime instance)
        {
            this.instance = instance;
        }

        public DateTime Now => DateTime.Now;

        public SystemInterface.IDateTime UtcNow => new DateTimeWrap(DateTime.UtcNow);

        public DateTime DateTimeInstance => instance ?? DateTime.Now;
    }

    public class ConsoleWrap : IConsole
    {
        public void WriteLine(string value) => Console.WriteLine(value);
    }
}

namespace SystemInterface.Threading
{
    public interface IThread
    {
    }
}

namespace SystemWrapper.Threading
{
    public class ThreadWrap : SystemInterface.Threading.IThread
    {
    }
}

namespace SystemInterface.Configuration
{
    using System.Collections.Specialized;

    public interface IConfigurationManager
    {
        NameValueCollection AppSettings { get; }
    }
}

namespace SystemWrapper.Configuration
{
    using System.Collections.Specialized;
    using System.Configuration;

    public class ConfigurationManagerWrap : SystemInterface.Configuration.IConfigurationManager
    {
        public NameValueCollection AppSettings => ConfigurationManager.AppSettings;
    }
}

namespace SystemInterface.Reflection
{
    public interface IAssembly
    {
        string Location { get; }

        IAssembly GetEntryAssembly();

        IAssemblyName[] GetReferencedAssemblies();
    }

    public interface IAssemblyName
    {
        string Name { get; }
    }

    public interface IAssemblyFactory
    {
        IAssembly LoadFile(string path);
    }
}

namespace SystemWrapper.Reflection
{
    using SystemInterface.Reflection;

    public class AssemblyWrap : IAssembly
    {
        private readonly Assembly assembly;

        public AssemblyWrap()
        {
        }

        public AssemblyWrap(Assembly assembly)
        {
            this.assembly = assembly;
        }

        public string Location => assembly.Location;

        public IAssembly GetEntryAssembly() => new AssemblyWrap(Assembly.GetEntryAssembly());

        public IAssemblyName[] GetReferencedAssemblies() =>
            assembly.GetReferencedAssemblies().Select(n => (IAssemblyName)new AssemblyNameWrap(n)).ToArray();
    }

    public class AssemblyNameWrap : IAssemblyName
    {
        private readonly AssemblyName assemblyName;

        public AssemblyNameWrap(AssemblyName assemblyName)
        {
            this.assemblyName = assemblyName;
        }

        public string Name => assemblyName.Name;
    }

    public class AssemblyFactory : IAssemblyFactory
    {
        public IAssembly LoadFile(string path) => new AssemblyWrap(Assembly.LoadFile(path));
    }
}

namespace SystemInterface.Diagnostics
{
    public interface IProcessStartInfo
    {
        ProcessStartInfo ProcessStartInfoInstance { get; }
    }

    public interface IProcess
    {
        Process ProcessInstance { get; }

        IProcessStartInfo StartInfo { get; set; }

        bool Start();

        IProcess StartProcessWithArgs(string fileName, string arguments);

        bool WaitForExit(int milliseconds);
    }

    public interface IFileVersionInfo
    {
        int FileMajorPart { get; }

        int FileMinorPart { get; }

        int FileBuildPart { get; }

        int FilePrivatePart { get; }

        string FileVersion { get; }
    }

    public interface IFileVersionInfoFactory
    {
        IFileVersionInfo GetVersionInfo(string fileName);
    }
}

namespace SystemWrapper.Diagnostics
{
    using SystemInterface.Diagnostics;

    public class ProcessStartInfoWrap : IProcessStartInfo
    {
        public ProcessStartInfoWrap(ProcessStartInfo startInfo)
        {
            ProcessStartInfoInstance = startInfo;
        }

        public ProcessStartInfo ProcessStartInfoInstance { get; }
    }

    public class ProcessWrap : IProcess
    {
        public ProcessWrap()
            : this(new Process())
        {
        }

        public ProcessWrap(Process process)
        {
            ProcessInstance = process;
        }

        public Process ProcessInstance { get; }

        public IProcessStartInfo StartInfo
        {
            get => new ProcessStartInfoWrap(ProcessInstance.StartInfo);
            set => ProcessInstance.StartInfo = value.ProcessStartInfoInstance;
        }

        public bool Start() => ProcessInstance.Start();

        public IProcess StartProcessWithArgs(string fileName, string arguments) => new ProcessWrap(Process.Start(fileName, arguments));

        public bool WaitForExit(int milliseconds) => ProcessInstance.WaitForExit(milliseconds);
    }

    public class FileVersionInfoWrap : IFileVersionInfo
    {
        private readonly FileVersionInfo info;

        public FileVersionInfoWrap(FileVersionInfo info)
        {
            this.info = info;
        }

        public int FileMajorPart => info.FileMajorPart;

        public int FileMinorPart => info.FileMinorPart;

        public int FileBuildPart => info.FileBuildPart;

        public int FilePrivatePart => info.FilePrivatePart;

        public string FileVersion => info.FileVersion;
    }

    public class FileVersionInfoFactory : IFileVersionInfoFactory
    {
        public IFileVersionInfo GetVersionInfo(string fileName) => new FileVersionInfoWrap(FileVersionInfo.GetVersionInfo(fileName));
    }
}

namespace SystemInterface.Xml
{
    public interface IXmlDocument
    {
        void Load(string filename);

        void Save(string filename);

        XmlNode SelectSingleNode(string xpath);

        XmlElement CreateElement(string name);

        XmlDeclaration CreateXmlDeclaration(string version, string encoding, string standalone);

        XmlNode AppendChild(XmlNode newChild);
    }

    public interface IXmlDocumentFactory
    {
        IXmlDocument Create();
    }
}

namespace SystemWrapper.Xml
{
    using SystemInterface.Xml;

    public class XmlDocumentWrap : IXmlDocument
    {
        private readonly XmlDocument document = new XmlDocument();

        public void Load(string filename) => document.Load(filename);

        public void Save(string filename) => document.Save(filename);

        public XmlNode SelectSingleNode(string xpath) => document.SelectSingleNode(xpath);

        public XmlElement CreateElement(string name) => document.CreateElement(name);

        public XmlDeclaration CreateXmlDeclaration(string version, string encoding, string standalone) => document.CreateXmlDeclaration(version, encoding, standalone);

        public XmlNode AppendChild(XmlNode newChild) => document.AppendChild(newChild);
    }

    public class XmlDocumentFactory : IXmlDocumentFactory
    {
        public IXmlDocument Create() => new XmlDocumentWrap();
    }
}
