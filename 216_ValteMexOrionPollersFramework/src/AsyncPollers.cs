using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Pollers.Framework
{
    public partial class PollerDescription
    {
        /// <summary>
        /// The poller polls all settings of a job at once (IPollerGrouped, IPollerGroupedAsync).
        /// </summary>
        [DataMember]
        public bool GroupedPoller { get; set; }

        /// <summary>
        /// The type of the results that the poller reports as progress while it polls.
        /// </summary>
        [DataMember]
        public string ProgressType { get; set; }
    }

    /// <summary>
    /// A poller that polls one setting asynchronously.
    /// </summary>
    public interface IPollerAsync : IPoller
    {
        Task<PollerResultBase> DoPollAsync(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            PollerSettingsBase pollerSettings, Credential credentials);
    }

    /// <summary>
    /// A poller that polls all its settings at once and gives one result per setting, in order.
    /// </summary>
    public interface IPollerGrouped : IPoller
    {
        IList<PollerResultBase> DoPoll(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            IEnumerable<PollerSettingsBase> pollerSettings, Credential credentials);
    }

    /// <summary>
    /// IPollerGrouped, asynchronously.
    /// </summary>
    public interface IPollerGroupedAsync : IPoller
    {
        Task<IList<PollerResultBase>> DoPoll(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            IEnumerable<PollerSettingsBase> pollerSettings, Credential credentials);
    }

    /// <summary>
    /// A poller that takes the job's services (IPollerStateService, IPollerProgressService)
    /// before it polls.
    /// </summary>
    public interface IPollerInit
    {
        void Initialize(IServiceProvider services);
    }

    /// <summary>
    /// State that a poller keeps from one run of its job to the next.
    /// </summary>
    public interface IPollerStateService
    {
        Stream OpenRead();

        Stream OpenWrite();

        void Clear();
    }

    /// <summary>
    /// Partial results that a poller reports while it polls.
    /// </summary>
    public interface IPollerProgressService
    {
        void UpdateProgress(PollerResultBase progress);
    }

    /// <summary>
    /// One result of an asynchronous or grouped poll with the poller settings it answers.
    /// </summary>
    public class PollerResultAsync
    {
        public PollerResultAsync(PollerResultBase result, PollerSettingsBase pollerSettingsBase)
        {
            Result = result;
            PollerSettingsBase = pollerSettingsBase;
        }

        public PollerResultBase Result { get; private set; }

        public PollerSettingsBase PollerSettingsBase { get; private set; }
    }

    /// <summary>
    /// Hands what a subclass publishes to the observers subscribed at that time.
    /// </summary>
    public abstract class Observable<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null)
                throw new ArgumentNullException("observer");
            lock (observers)
            {
                observers.Add(observer);
            }
            return new Subscription(this, observer);
        }

        protected void OnNext(T value)
        {
            foreach (var observer in Observers())
                observer.OnNext(value);
        }

        protected void OnError(Exception error)
        {
            foreach (var observer in Observers())
                observer.OnError(error);
        }

        protected void OnCompleted()
        {
            foreach (var observer in Observers())
                observer.OnCompleted();
        }

        private IObserver<T>[] Observers()
        {
            lock (observers)
            {
                return observers.ToArray();
            }
        }

        private sealed class Subscription : IDisposable
        {
            private readonly Observable<T> observable;
            private readonly IObserver<T> observer;

            public Subscription(Observable<T> observable, IObserver<T> observer)
            {
                this.observable = observable;
                this.observer = observer;
            }

            public void Dispose()
            {
                lock (observable.observers)
                {
                    observable.observers.Remove(observer);
                }
            }
        }
    }
}
