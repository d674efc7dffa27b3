/*
 * Exposes the main module file name of a wrapped process; the path is read from the process on
 * each property access, not captured at construction.
 */
using System.Diagnostics;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils.System
{
	public class ProcessModuleWrap : IProcessModule
	{
		private readonly Process processInstance;

		public ProcessModuleWrap(Process processInstance)
		{
			Require.NotNull(processInstance, "processInstance");

			this.processInstance = processInstance;
		}

		public string FileName
		{
			get { return processInstance.MainModule.FileName; }
		}
	}
}
