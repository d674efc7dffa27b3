/*
 * Exception type deriving from SWException whose three constructors pass their arguments straight
 * to the base, adding no state or behavior.
 */
using System;

namespace ValteMex.Orion.Common
{
	/// <summary>
	/// Summary description for SWPop3Exception.
	/// </summary>
	public class SWPop3Exception : SWException
	{
		public SWPop3Exception():
			base()
		{
		}

		public SWPop3Exception(string exceptionMessage):
			base( exceptionMessage )
		{	
		}

		public SWPop3Exception(string exceptionMessage,Exception innerException):
			base(exceptionMessage,innerException)
		{	
		}
	}
}
