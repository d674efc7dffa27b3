using System;

namespace ValteMex.Orion.Common.Monitoring
{
	/// <summary>
	/// Derives from Exception, not SWException, so it has none of the localized or user-message
	/// members.
	/// </summary>
	public class SWPerfMonException:Exception
	{
	    /// <summary>Initializes a new instance of the <see cref="T:System.Exception"/> class with a specified error message.</summary>
	    /// <param name="message">The message that describes the error. </param>
	    public SWPerfMonException(string message)
	        : base(message)
	    {

	    }
	}
}
