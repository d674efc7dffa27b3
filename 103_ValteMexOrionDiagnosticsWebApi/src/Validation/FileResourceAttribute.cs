using System.ComponentModel.DataAnnotations;

namespace ValteMex.Orion.Diagnostics.WebApi.Validation
{
	/// <summary>
	/// Declares no rules of its own, so IsValid comes unchanged from ValidationAttribute.
	/// </summary>
	public class FileResourceAttribute : ValidationAttribute
	{
	}
}
