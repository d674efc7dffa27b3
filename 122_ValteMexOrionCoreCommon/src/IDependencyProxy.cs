/*
 * Disposable contract for reading, updating and deleting dependencies by id; both delete methods
 * take a list of ids and return an int.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    public interface IDependencyProxy : IDisposable
    {
        int DeleteDependencies(List<int> listIds);

        Dependency GetDependency(int id);

        void UpdateDependency(Dependency dependency);

        int DeleteIgnoredAutoDependencies(List<int> listIds);
    }
}
