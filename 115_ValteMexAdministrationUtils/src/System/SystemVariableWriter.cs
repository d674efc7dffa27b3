/*
 * Sets an environment variable at the chosen scope, defaulting to the current process, after
 * rejecting a null name or value, so a null value cannot be used here to remove a variable.
 */
using System;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils.System
{
	public class SystemVariableWriter : ISystemVariableWriter
	{
		public void SetSystemVariable(string variable, string value, EnvironmentVariableTarget target = EnvironmentVariableTarget.Process)
		{
			Require.NotNull(variable, "variable");
			Require.NotNull(value, "value");
			Environment.SetEnvironmentVariable(variable, value, target);
		}
	}
}
