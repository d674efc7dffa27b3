/*
 * Holds the service database file name and the file extension for saved maps.
 */
#region Usings

using System;

#endregion

namespace ValteMex.NTM.Common
{
	public static class DataSettings
	{
		public static readonly String ServiceDataBaseName = "JEv2Storage.db";

		public static readonly String MapFileExtension = ".sntm";
	}
}
