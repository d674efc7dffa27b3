/*
 * Event data that a wizard scene sends to report which navigation buttons should be enabled,
 * whether it is the last step, and optionally a custom label for the Next button.
 */
using System;

namespace ValteMex.Licensing.Framework.UI
{
    public class SceneStateChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves NextButtonLabel null, meaning no custom label is given.
        /// </summary>
        public SceneStateChangeEventArgs(bool backEnabled, bool nextEnabled, bool isFinal) : this(backEnabled, nextEnabled, isFinal, null)
        {

        }

        public SceneStateChangeEventArgs(bool backEnabled, bool nextEnabled, bool isFinal, string nextButtonLabel)
        {
            NextButtonLabel = nextButtonLabel;
            BackEnabled = backEnabled;
            NextEnabled = nextEnabled;
            IsFinal = isFinal;
        }

        public bool IsFinal { get; private set; }

        public bool NextEnabled { get; private set; }

        public bool BackEnabled { get; private set; }

        /// <summary>
        /// Null unless the four-argument constructor supplied a label.
        /// </summary>
        public string NextButtonLabel { get; private set; }
    }
}
