using System.ComponentModel.DataAnnotations;
using System.IO;

namespace ValteMex.Orion.Diagnostics.WebApi.Validation
{
	/// <summary>
	/// A file resource is a plain file name: not empty and without characters a file name cannot
	/// hold (no directory separators).
	/// </summary>
	public class FileResourceAttribute : ValidationAttribute
	{
		public override bool IsValid(object value)
		{
			return value is string name && !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}
	}
}
