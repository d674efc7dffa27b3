/*
 * Holds a custom tool's name, path and command and serializes them through ISerializable under the
 * fixed keys "Name", "Path" and "Command".
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.NTM.Client.Tools
{
	[Serializable]
	public class CustomToolDefinition : ISerializable
	{
		public string Name { get; set; }

		public string Path { get; set; }

		public string Command { get; set; }

		public CustomToolDefinition()
		{
			// Starts every property as an empty string instead of null.
			Name = Path = Command = String.Empty;
		}

		/// <summary>
		/// Reads the keys GetObjectData writes; a missing key makes GetString throw.
		/// </summary>
		public CustomToolDefinition(SerializationInfo info, StreamingContext context)
		{
			Name = info.GetString("Name");
			Path = info.GetString("Path");
			Command = info.GetString("Command");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", Name);
			info.AddValue("Path", Path);
			info.AddValue("Command", Command);
		}
	}
}
