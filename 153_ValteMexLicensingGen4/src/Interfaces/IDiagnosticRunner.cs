/*
 * Gathers diagnostic tasks from a package or a sequence, drops those matching a predicate, and
 * runs the rest into a result list.
 */
using ValteMex.Licensing.Gen4.Models;
using System;
using System.Collections.Generic;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IDiagnosticRunner
    {
        void Add(DiagnosticPackage package);
        void Add(IEnumerable<IDiagnosticTask> tasks);
        void Remove(Func<IDiagnosticTask, bool> func);
        List<IDiagnosticResult> Run();
    }
}
