/*
 * SWException subclass whose three constructors forward message and inner exception unchanged,
 * adding no state.
 */
using System;

namespace ValteMex.Orion.Common
{
	public class SWSmtpException : SWException
	{
		public SWSmtpException():
			base()
		{
			
		}

		public SWSmtpException(string exceptionMessage):
			base(exceptionMessage)
		{	
			
		}

		public SWSmtpException(string exceptionMessage,Exception innerException):
			base(exceptionMessage,innerException)
		{	
			
		}
	}
}
