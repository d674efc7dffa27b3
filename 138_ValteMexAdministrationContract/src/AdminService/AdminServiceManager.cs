/*
 * Signals requests to an admin service through named kernel events in the Global namespace, so
 * that a waiter in another process or session can see them. Each public Request method logs the
 * request and then sets its matching event. The static getters return those same events, so the
 * waiting side can open them by name. Every path goes through GetRequestEvent, which creates or
 * opens the event with an access list.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Administration.Contract.AdminService
{
    public class AdminServiceManager : IAdminServiceManager
    {
        private static Log log = new Log();

        /// <summary>
        /// Each call returns a new handle to the same named event, because the name string is what
        /// links the requester and the waiter.
        /// </summary>
        public static EventWaitHandle GetRestartRequestEvent()
        {
            return GetRequestEvent("Global\\SWI.AdminService.RestartRequest");
        }

        public static EventWaitHandle GetRestartSwaWebSiteEvent()
        {
            return GetRequestEvent("Global\\SWI.AdminService.RestartSwaWebsiteRequest");
        }

        public static EventWaitHandle GetResetDbConnectionEvent()
        {
            return GetRequestEvent("Global\\SWI.AdminService.ResetDbConnectionRequest");
        }

        public static EventWaitHandle GetStoreProductCatalogToDatabaseEvent()
        {
            return GetRequestEvent("Global\\SWI.AdminService.StoreProductCatalogToDatabaseRequest");
        }

        /// <summary>
        /// Set on an auto-reset event releases one waiter and then resets, so two requests made
        /// before anyone waits count as one.
        /// </summary>
        public void RequestRestart()
        {
            log.Info("Restart of Admin Service was requested.");
            var restartEvent = GetRestartRequestEvent();
            restartEvent.Set();
        }

        public void RequestRestartSwaWebsite()
        {
            log.Info("Restart of Admin Service Website was requested.");
            var restartWebsiteEvent = GetRestartSwaWebSiteEvent();
            restartWebsiteEvent.Set();
        }

        public void RequestResetDbConnection()
        {
            log.Info("Reset database connection was requested.");
            var eventWaitHandle = GetResetDbConnectionEvent();
            eventWaitHandle.Set();
        }
        public void RequestStoreProductCatalogToDatabase()
        {
            log.Info("Store Product Catalog to Database was requested.");
            var eventWaitHandle = GetStoreProductCatalogToDatabaseEvent();
            eventWaitHandle.Set();
        }

        /// <summary>
        /// The event starts non-signaled and auto-reset, and if an event with this name already
        /// exists, the returned handle refers to that existing event.
        /// </summary>
        private static EventWaitHandle GetRequestEvent(string name)
        {
            // Create a security object that grants access to administrators and the local system account.
            var rule = new EventWaitHandleAccessRule(
                new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
                EventWaitHandleRights.FullControl,
                AccessControlType.Allow
            );
            
            var security = new EventWaitHandleSecurity();
            security.AddAccessRule(rule);
            security.AddAccessRule(new EventWaitHandleAccessRule(
                new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                EventWaitHandleRights.FullControl,
                AccessControlType.Allow
            ));

            bool createdNew;
            // Create the EventWaitHandle with the desired security
            return new EventWaitHandle(false,EventResetMode.AutoReset,name, out createdNew, security);
        }
    }
}
