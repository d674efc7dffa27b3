/*
 * Lazily fetches the application's Windsor container from ASP.NET application state on first
 * access and keeps it in a static field, so later reads skip the HTTP context.
 */
using Castle.Windsor;
using ValteMex.Orion.Platform.Models;
using System;
using System.Web;

namespace ValteMex.Orion.NetObjects
{
    public class WindsorServiceLocator
    {
		static IWindsorContainer instance;
		/// <summary>
		/// Global container for current application, taken from the HTTP application state.
		/// </summary>
		public static IWindsorContainer Current
        {
			get
			{
				// Throws when there is no current HTTP request or nothing is stored under the key;
				// a failed lookup leaves the field null, so the next access tries again.
				if (null == instance)
				{
					if (HttpContext.Current == null)
					{
						throw new NullReferenceException("Current");
					}
					instance = (HttpContext.Current.Application[IOCConstants.ApplicationKey] as IWindsorContainer);
					if (null == instance)
					{
						throw new NullReferenceException($"Missing {nameof(IWindsorContainer)} in Application context by key '{IOCConstants.ApplicationKey}'");
					}
				}
				return instance;
			}
		}
	}
}
