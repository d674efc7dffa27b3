/*
 * Keeps at most one pending action and runs it when Execute is called. SetAction fills the slot
 * only while it is empty, so the first action set after a Reset wins. SetActionForEach always
 * replaces whatever is stored. Reset empties the slot, and Execute then does nothing.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.InstallExecutor
{
    /// <summary>
    /// The Class <see cref="ActionExecutor"/> holds a pending action and executes it on demand.
    /// </summary>
    public class ActionExecutor :IActionExecutor
    {
        private Action reportAction;

        /// <see cref="IActionExecutor.Reset"/>
        public void Reset()
        {
            reportAction = null;
        }

        /// <see cref="IActionExecutor.SetAction"/>
        public void SetAction(Action reportErrorAction)
        {
            Require.NotNull(reportErrorAction, nameof(reportErrorAction));
            if(reportAction == null)
            {
                reportAction = reportErrorAction;
            }
        }

        /// <see cref="IActionExecutor.SetActionForEach"/>
        public void SetActionForEach<T>(IEnumerable<T> reporters, Action<T> action)
        {
            Require.NotNull(reporters, nameof(reporters));
            // The items are not enumerated here; the loop over them runs each time Execute is
            // called, using the sequence as it is at that moment.
            reportAction = () => reporters.ForEach(reporter => action(reporter));
        }

        /// <see cref="IActionExecutor.Execute"/>
        public void Execute()
        {
            reportAction?.Invoke();
        }
    }
}
