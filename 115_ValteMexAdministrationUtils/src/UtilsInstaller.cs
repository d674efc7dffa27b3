/*
 * Registers this assembly's utility services with a Castle Windsor container, mapping each
 * interface to the concrete class resolved for it, mostly thin wrappers over system facilities
 * such as files, paths, registry, environment, threads and XML. Transient registrations hand out a
 * new instance on every resolve. The four singletons (logger factory, console wrapper, locale
 * configurator and PowerShell wrapper) are shared by every consumer. Install must run before any
 * of these interfaces is resolved; Windsor calls it when the installer is passed to the
 * container's Install method.
 */
namespace ValteMex.Administration.Utils
{
    using global::System;
    using Castle.Facilities.TypedFactory;
    using Castle.MicroKernel;
    using Castle.MicroKernel.Registration;
    using Castle.MicroKernel.SubSystems.Configuration;
    using Castle.Windsor;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils.Extensions;
    using ValteMex.Administration.Utils.Helpers;
    using ValteMex.Administration.Utils.Logger;
    using ValteMex.Administration.Utils.Registry;
    using ValteMex.Administration.Utils.System;
    using ValteMex.Administration.Utils.Wrappers.PowerShellHelpers;
    using ValteMex.Administration.Utils.Xml;
    using SystemInterface;
    using SystemInterface.Configuration;
    using SystemInterface.Diagnostics;
    using SystemInterface.IO;
    using SystemInterface.Microsoft.Win32;
    using SystemInterface.Threading;
    using SystemInterface.Xml;
    using SystemWrapper.Configuration;
    using SystemWrapper.Diagnostics;
    using SystemWrapper.IO;
    using SystemWrapper.IO.Compression;
    using SystemWrapper.Microsoft.Win32;
    using SystemWrapper.Threading;
    using SystemWrapper.Xml;
    using ConsoleWrap = SystemWrapper.ConsoleWrap;
    using DateTimeWrap = SystemWrapper.DateTimeWrap;
    using DirectoryWrap = SystemWrapper.IO.DirectoryWrap;
    using EnvironmentWrap = SystemWrapper.EnvironmentWrap;
    using FileWrap = SystemWrapper.IO.FileWrap;
    using PathWrap = SystemWrapper.IO.PathWrap;

    /// <summary>
    /// Holds no state, so one instance can install into any number of containers.
    /// </summary>
    public class UtilsInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterTransient<IThread, ThreadWrap>();
            container.RegisterTransient<IAwaiter, Awaiter>();
            container.RegisterTransient<IProcessProvider, ProcessProvider>();
            container.SafeRegisterTransient<IRegistryProvider, RegistryProvider>();
            container.SafeRegisterTransient<IEnvironmentSettingsProvider, EnvironmentSettingsProvider>();
            // Registers a delegate built by Castle's typed factory: each call of the Func resolves
            // an IRegistryProvider from the container, so consumers can create providers on demand
            // instead of taking one at construction. This works only when the typed factory
            // facility has been added to the container.
            container.Register(Component.For<Func<IRegistryProvider>>().AsFactory());
            container.SafeRegisterTransient<IRegistry, RegistryWrap>();
            // PathWrap, FileWrap, DirectoryWrap, DateTimeWrap, EnvironmentWrap and ConsoleWrap
            // come from the aliases in the using list, which fix the namespace each one is taken
            // from.
            container.SafeRegisterTransient<IPath, PathWrap>();
            container.SafeRegisterTransient<IFileVersionInfoFactory, FileVersionInfoFactory>();
            container.SafeRegisterTransient<IConfigurationManager, ConfigurationManagerWrap>();
            container.SafeRegisterTransient<IDateTime, DateTimeWrap>();
            container.SafeRegisterTransient<IDirectory, DirectoryWrap>();
            container.SafeRegisterTransient<IDirectoryInfoFactory, DirectoryInfoFactory>();
            // ILogger resolves to the same adapter class that UserInfoUtils creates directly.
            container.SafeRegisterTransient<ILogger, ValteMexLogAdapter>();
            container.SafeRegisterTransient<ILogLocation, LogLocation>();
            // Transient matters here because each XmlDocumentTool keeps its own loaded document
            // and path, so consumers never share document state; the factory registered below
            // builds already-loaded tools on demand.
            container.RegisterTransient<IXmlDocumentTool, XmlDocumentTool>();
            container.SafeRegisterTransient<ILogConfigurator, LogConfigurator>();
            container.RegisterTransient<IXmlDocumentToolFactory, XmlDocumentToolFactory>();
            // Singleton: every consumer shares one LoggerFactory for the container's lifetime.
            container.RegisterSingleton<ILoggerFactory, LoggerFactory>();
            container.SafeRegisterTransient<IEnvironment, EnvironmentWrap>();
            container.SafeRegisterTransient<IFile, FileWrap>();
            container.SafeRegisterTransient<IConsole, ConsoleWrap>();
            // XPathTool has no fields, so a new instance per resolve behaves the same as a shared
            // one.
            container.RegisterTransient<IXPathTool, XPathTool>();
            container.RegisterTransient<IFilesAttributeSetter, FilesAttributeSetter>();
            container.SafeRegisterTransient<IStreamReader, StreamReaderWrap>();
            container.SafeRegisterTransient<IFileVersionChecker, FileVersionChecker>();
            container.SafeRegisterTransient<IPathExpander, PathExpander>();
            container.RegisterTransient<IXmlDocumentFactory, XmlDocumentFactory>();
            container.SafeRegisterTransient<IMsiInfoReader, MsiInfoReader>();
            container.SafeRegisterTransient<IMspInfoReader, MspInfoReader>();
            container.SafeRegisterTransient<ISystemVariableWriter, SystemVariableWriter>();
            container.SafeRegisterTransient<IFileInfoFactory, FileInfoFactory>();
            container.SafeRegisterTransient<IFileStreamFactory, FileStreamWrapFactory>();
            container.SafeRegisterTransient<ICredentialCommandsProvider, CredentialCommandsProvider>();
            container.SafeRegisterTransient<IMemoryStreamFactory, MemoryStreamFactory>();
            container.SafeRegisterTransient<IZipArchiveFactory, ZipArchiveFactory>();
            // Singletons from here on: any state these hold is shared by all callers of the
            // container.
            container.RegisterSingleton<IConsoleWrapper, ConsoleWrapper>();
            container.SafeRegisterTransient<IFileHelper, FileHelper>();
            container.SafeRegisterTransient<IWebSiteManager, WebSiteManager>();
            container.RegisterSingleton<ILocaleConfigurator, LocaleConfigurator>();
            container.RegisterSingleton<IPowerShellWrapper, PowerShellWrapper>();
        }
    }
}
