/*
 * Lets callers set an UpdateMode, read two mode flags and subscribe to a change event.
 */
using System;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.UpdatePathResolver
{
    public interface IUpdateModeStore
    {
        event EventHandler UpdateModeChanged;

        bool IsInstallOnly { get; }

        bool IsHotfixOnly { get; }

        void SetUpdateMode(UpdateMode mode);
    }
}
