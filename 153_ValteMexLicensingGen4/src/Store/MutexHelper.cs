using System;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using ValteMex.Logging;

// ReSharper disable once CheckNamespace
namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Simple wrapper class to allow using constructs of a Mutex lock.
    /// </summary>
    public class MutexHelper : IDisposable
    {
        /// <summary>
        /// creates a system wide mutex with the given name to do synchronization
        /// </summary>
        /// <param name="handle"></param>
        public MutexHelper(string handle)
        {
            _handle = handle;

            try
            {
                bool created;

                // initiallyOwned is false, so constructing the helper never takes the lock; each
                // WithinLock call waits for it separately.
                _mutex = new Mutex(false, handle, out created);

                if (created)
                {
                    // Rights are only adjusted by the process that created the named mutex; a
                    // process that merely opened an existing one leaves its security as it is.
                    SetRights(handle, _mutex);
                }

                IsValid = true;
            }
            catch (Exception e)
            {
                // On failure IsValid stays false, so later calls skip waiting; optional-lock calls
                // then run unlocked and required-lock calls fail.
                _log.Error ("Unable to acquire lock. context = '" + _handle + "'.", e);
            }
        }

        /// <summary>
        /// True when the named mutex could be created or opened.
        /// </summary>
        public bool IsValid { get; private set; }


        /// <summary>
        /// Called if lock cannot be acquired.  
        /// </summary>
        public Func<string, Exception> ExceptionFactory { get; set; }

        /// <summary>
        /// Execute the supplied {@link Func} within a named Mutex Lock context, but continue even if the Lock cannot be obtained.
        /// </summary>
        /// <typeparam name="T">Response type matched that of Func</typeparam>
        /// <param name="comment">The debugging comment, if an exception is thrown.</param>
        /// <param name="fn">See above</param>
        /// <returns>The result of the Func fn</returns>
        [DebuggerStepThrough]
        public T WithinOptionalLock<T>(string comment, Func<T> fn)
        {
            return WithinLock(comment, fn, false);
        }
        /// <summary>
        /// Execute the supplied {@link Func} within a named Mutex Lock context, but don't continue if the Lock cannot be obtained.
        /// </summary>
        /// <typeparam name="T">Response type matched that of Func</typeparam>
        /// <param name="comment">The debugging comment, if an exception is thrown.</param>
        /// <param name="fn">See above</param>
        /// <returns>The result of the Func fn</returns>
        [DebuggerStepThrough]
        public T WithinRequiredLock<T>(string comment, Func<T> fn)
        {
            return WithinLock(comment, fn, true);
        }

        /// <summary>
        /// Execute the supplied {@link Func} within a named Mutex Lock context, but continue even if the Lock cannot be obtained.
        /// </summary>
        /// <param name="comment">The debugging comment, if an exception is thrown.</param>
        /// <param name="act">See above</param>
        /// <returns>The result of the Func fn</returns>
        [DebuggerStepThrough]
        public bool WithinOptionalLock(string comment, Action act)
        {
            return WithinLock(comment, act, false);
        }
        /// <summary>
        /// Execute the supplied {@link Func} within a named Mutex Lock context, but don't continue if the Lock cannot be obtained.
        /// </summary>
        /// <param name="comment">The debugging comment, if an exception is thrown.</param>
        /// <param name="act">See above</param>
        /// <returns>The result of the Func fn</returns>
        [DebuggerStepThrough]
        public bool WithinRequiredLock(string comment, Action act)
        {
            return WithinLock(comment, act, true);
        }

        [DebuggerStepThrough]
        private T WithinLock<T>(string comment, Func<T> fn, bool lockRequired)
        {
            bool lockAcquired = false;

            try
            {
                //wait is abandoned -- can occur when thread is terminated
                if (IsValid)
                {
                    // WaitOne with no timeout blocks until the mutex is free, possibly
                    // indefinitely if another process holds it.
                    lockAcquired = _mutex.WaitOne();
                }
            }

            catch (AbandonedMutexException)
            {
                // An abandoned mutex is still granted to this thread, so it must be released in
                // the finally block like a normal acquisition.
                lockAcquired = true;
                _log.Error ("acquired lock '" + _handle + "' for '" + comment + "' after abandonment. Observed thread abort generated remote possibility of data corruption.");
            }
            
            catch (Exception e)
            {
                _log.Error (
                    "unable to acquire lock '" + _handle + "' for '" + comment + "'",
                    e);
            }

            // Without an ExceptionFactory a required lock that fails returns default(T), which
            // callers cannot tell apart from a real result of fn.
            if (!lockAcquired && lockRequired)
            {
                if (ExceptionFactory != null)
                {
                    throw ExceptionFactory(comment);
                }

                return default(T);
            }

            try
            {
                return fn();
            }
            finally
            {
                // Release only when this thread owns the mutex; ReleaseMutex on an unowned mutex
                // throws and would hide the result or exception of fn.
                if (lockAcquired)
                {
                    _mutex.ReleaseMutex();
                }
            }
        }


        [DebuggerStepThrough]
        private bool WithinLock(string comment, Action act, bool lockRequired)
        {
            bool lockAcquired = false;

            try
            {
                //wait is abandoned -- can occur when thread is terminated
                if (IsValid)
                {
                    lockAcquired = _mutex.WaitOne();
                }
            }

            catch (AbandonedMutexException)
            {
                lockAcquired = true;
                _log.Error ("acquired lock '" + _handle + "' for '" + comment + "' after abandonment. Observed thread abort generated remote possibility of data corruption.");
            }
            catch (Exception e)
            {
                _log.Error ( "unable to acquire lock '" + _handle + "' for '" + comment + "'", e);
            }

            // Returns false only when a required lock was not obtained; an optional lock that
            // fails still runs act and returns true.
            if (!lockAcquired && lockRequired)
            {
                if (ExceptionFactory != null)
                {
                    throw ExceptionFactory(comment);
                }

                return false;
            }

            try
            {
                act();
            }
            finally
            {
                if (lockAcquired)
                {
                    _mutex.ReleaseMutex();
                }
            }
            return true;
        }

        public void Dispose()
        {
            // After Dispose, IsValid is false, so further calls run without locking (optional) or
            // fail (required).
            _mutex?.Dispose();
            _mutex = null;
            IsValid = false;
        }

        /// <summary>
        /// Set the rights for the mutex
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="mutex"></param>
        internal static void SetRights(string comment, Mutex mutex)
        {
            /*
             *  ReadPermissions	Specifies the right to open and copy the security descriptor of the mutex, without making any changes to the mutex.
                ChangePermissions	Specifies the right to modify the security descriptor of the mutex.
                TakeOwnership	Specifies the right to change the owner in the security descriptor of the mutex. The owner of the mutex can always change permissions on the mutex.
                FullControl	Specifies all rights listed above, and also the rights Delete, and Synchronize.
             *          
             */

            try
            {
                // Copies the existing explicit rules first so adding the authenticated-users rule
                // does not drop them when the descriptor is replaced.
                AuthorizationRuleCollection rules =
                    mutex.GetAccessControl().GetAccessRules(
                        true,
                        false,
                        typeof (SecurityIdentifier));

                MutexSecurity mutexSecurity = new MutexSecurity();

                foreach (var rule in rules)
                {
                    mutexSecurity.AddAccessRule((MutexAccessRule) rule);
                }

                const MutexRights rights = MutexRights.Modify | MutexRights.Synchronize;

                //authenticated users can modify and synchronize
                var myRule =
                    new MutexAccessRule(
                        new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
                        rights,
                        AccessControlType.Allow);

                mutexSecurity.AddAccessRule(myRule);

                mutex.SetAccessControl(mutexSecurity);
            }
            catch (Exception ex)
            {
                // Failure to set rights is logged only at debug level; the mutex stays usable by
                // this process with its default security.
                if (_log.IsDebugEnabled)
                    _log.Debug ("Error setting mutex rights. context = '" + comment + "'", ex);
            }
        }

        /// <summary>
        /// simple logger
        /// </summary>
        private static readonly Log _log = new Log();

        private Mutex _mutex;
        private readonly string _handle;
    }
}
