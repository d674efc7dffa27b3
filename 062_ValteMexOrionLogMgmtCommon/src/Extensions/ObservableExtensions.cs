using System;
using System.Reactive.Linq;

namespace ValteMex.Orion.LogMgmt.Common.Extensions
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// An exception thrown by an observer goes to the handler instead of back into the source,
        /// so one failing observer does not end the sequence.
        /// </summary>
        public static IObservable<T> HandleObserverExceptions<T>(this IObservable<T> source, Action<Exception> onObserverException)
        {
            return Observable.Create<T>(observer => source.Subscribe(
                value => Guard(() => observer.OnNext(value), onObserverException),
                error => Guard(() => observer.OnError(error), onObserverException),
                () => Guard(observer.OnCompleted, onObserverException)));
        }

        private static void Guard(Action call, Action<Exception> onObserverException)
        {
            try
            {
                call();
            }
            catch (Exception ex)
            {
                onObserverException(ex);
            }
        }
    }
}
