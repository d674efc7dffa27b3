using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.InstallExecutor
{
    public interface IActionExecutor
    {
        void Reset();

        void SetAction(Action reportErrorAction);

        void SetActionForEach<T>(IEnumerable<T> reporters, Action<T> action);

        void Execute();
    }
}
