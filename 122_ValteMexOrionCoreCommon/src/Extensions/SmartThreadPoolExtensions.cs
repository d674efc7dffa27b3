using Amib.Threading;
using System;
using System.Reflection;

namespace ValteMex.Orion.Core.Common.Extensions
{
    public static class SmartThreadPoolExtensions
    {
        public const string IsSuspendedFieldName = "_isSuspended";

        /// <summary>
        /// Suspend the execution of a <see cref="IWorkItemsGroup"/>.
        /// Suspended <see cref="WorkItemsGroup"/> will not schedule new items to run,
        /// but will finish all the work items that are already running.
        /// </summary>
        public static void Suspend(this IWorkItemsGroup workItemsGroup)
        {
            // temporary hack until we have proper support of work items group suspension in smartthreadpool

            var type = workItemsGroup.GetType();
            // Reads a private field by reflection, so this depends on the internal field name of
            // the concrete group type.
            var field = type.GetField(IsSuspendedFieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);

            if (field == null)
            {
                // Fails loudly if the field is absent rather than leaving the group running while
                // the caller believes it suspended.
                throw new MissingFieldException(IsSuspendedFieldName);
            }

            field.SetValue(workItemsGroup, true);
        }
    }
}
