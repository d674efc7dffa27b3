/*
 * Contract for publishing auto-update progress values and generic errors passed as exceptions.
 */
using System;
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Common.Installer
{
    public interface IAutoUpdateReporter
    {
        void PublishProgress(Progress progress);
        void PublishGenericError(Exception error);
    }
}
