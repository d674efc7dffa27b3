using System;

namespace ValteMex.NTM.JobSchedulingService
{
	/// <summary>
	/// Exception for failed job.
	/// </summary>
	public class JobFailedException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="JobFailedException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public JobFailedException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JobFailedException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public JobFailedException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
