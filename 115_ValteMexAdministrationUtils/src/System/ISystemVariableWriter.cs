/*
 * Abstracts setting an environment variable, which targets the current process unless another
 * target is given.
 */
using System;

namespace ValteMex.Administration.Utils.System
{
    public interface ISystemVariableWriter
    {
        void SetSystemVariable(string variable, string value, EnvironmentVariableTarget target = EnvironmentVariableTarget.Process);
    }
}
