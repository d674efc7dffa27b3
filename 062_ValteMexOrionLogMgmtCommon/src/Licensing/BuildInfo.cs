using System;

namespace ValteMex.Orion.LogMgmt.Contract.Model
{
	internal static class BuildInfo
	{
		public static readonly DateTime BuildTime = ThisAssembly.GitCommitDate;
		public static readonly Version Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
	}
}
