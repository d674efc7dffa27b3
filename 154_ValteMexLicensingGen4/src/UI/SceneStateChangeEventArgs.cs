/*
 * Carries a wizard scene's navigation state to StateChanged listeners: whether Back and Next are
 * enabled, whether the scene is final, and an optional Next label. Values are set only in the
 * constructors. The three-argument form leaves the label null.
 */
using System;

namespace ValteMex.Licensing.Gen4.UI
{
    internal class SceneStateChangeEventArgs : EventArgs
    {
        public bool IsFinal { get; private set; }

        public bool NextEnabled { get; private set; }

        public bool BackEnabled { get; private set; }

        public string NextButtonLabel { get; private set; }

        public SceneStateChangeEventArgs(bool backEnabled, bool nextEnabled, bool isFinal) : this(backEnabled, nextEnabled, isFinal, null)
        {
        }

        public SceneStateChangeEventArgs(bool backEnabled, bool nextEnabled, bool isFinal, string nextButtonLabel)
        {
            this.NextButtonLabel = nextButtonLabel;
            this.BackEnabled = backEnabled;
            this.NextEnabled = nextEnabled;
            this.IsFinal = isFinal;
        }

    }
}
