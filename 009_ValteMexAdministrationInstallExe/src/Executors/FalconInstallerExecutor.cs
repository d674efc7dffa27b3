/*
 * Records where the item's installer file will sit locally, then runs as an empty step. The
 * constructor computes the local path from the item's download resource and stores it in the path
 * provider at once. Execute only yields a published sequence that completes without any message.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.Executors;

internal class FalconInstallerExecutor : IExecutor
{
    /// <summary>
    /// Random per instance, so two executors for the same item get different ids.
    /// </summary>
    private readonly Guid guid;
    private readonly ILogger log;

    public FalconInstallerExecutor(InstallChainItem item, Func<Type, ILogger> loggerFactory, IInstallerPathsProvider installerPathsProvider, IFalconPathProvider falconPathProvider)
    {
        Require.NotNull(item, nameof(item));
        Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
        Require.NotNull(falconPathProvider, nameof(falconPathProvider));
        Require.NotNull(loggerFactory, nameof(loggerFactory));
        guid = Guid.NewGuid();
        Item = item;
        log = loggerFactory(GetType());
        var falconInstallerFile = installerPathsProvider.TransformToLocalInstallersPath(Item.ToDownloadResource());
        falconPathProvider.SetFalconInstallerFilePath(falconInstallerFile);
    }

    public InstallChainItem Item { get; private set; }

    public Guid GetId() => guid;

    /// <summary>
    /// Publish makes the sequence connectable, so nothing runs until Connect. Subscribers then
    /// receive OnCompleted with no items, and the returned disposable only writes a debug line.
    /// </summary>
    public IConnectableObservable<InstallExecutorMessage> Execute()
    {
        return Observable.Create<InstallExecutorMessage>(observer =>
        {
            observer.OnCompleted();

            return Disposable.Create(() => log.Debug("FalconInstallerExecutor executor has unsubscribed"));
        })
            .Publish();
    }

    public void Abort()
    {
    }
}
