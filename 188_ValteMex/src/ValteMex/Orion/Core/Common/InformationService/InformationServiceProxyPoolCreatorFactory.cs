/*
 * Holds one process-wide InformationServiceProxyFactory for localhost, sized from the
 * SwisInfoProxyPoolSize app setting, and hands out creators that pick a plain or an impersonated
 * connection from it on each Create call.
 */
using System;
using System.Configuration;

using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common.InformationService 
{ 
	[Obsolete("Use SwisConnectionProxyPool")] 
	public class InformationServiceProxyPoolCreatorFactory 
	{ 
		private static IInformationServiceProxyFactory real; 
		static InformationServiceProxyPoolCreatorFactory() 
		{ 
			int size = 0; 
			// TryParse leaves 0 on failure, so a missing or non-numeric setting falls back to 10;
			// any parseable value, including 0, is used unchanged.
			if (!int.TryParse(ConfigurationManager.AppSettings["SwisInfoProxyPoolSize"], out size)) 
			{ 
				size = 10; // default value 
			} 
			real = new InformationServiceProxyFactory("localhost", size); 
		} 

		public static IInformationServiceProxyCreator GetCreator() 
		{ 
			return new InformationServiceProxyCreator(() => 
				{ 
					// The account is resolved on each Create, not when the creator is made. An
					// account starting with the fixed prefix, in any case, counts as SYSTEM. A
					// null account or exactly "SYSTEM" gives a plain connection, and any other
					// name gives an impersonated one, e.g. "bob" is impersonated as bob.
					var accountName = AccountContext.GetAccountID(); 
					if (accountName != null && accountName.StartsWith("CN=ValteMex-Orion;", StringComparison.OrdinalIgnoreCase))
					{
						accountName = "SYSTEM";
					}
					if (accountName != null && !accountName.Equals("SYSTEM"))
					{
						return real.CreateConnection(accountName);
					}

					return real.CreateConnection();
				});
		} 

		public static IInformationServiceProxyCreator GetSystemCreator() 
		{ 
			return new InformationServiceProxyCreator(() => real.CreateConnection()); 
		} 

		public static IInformationServiceProxyCreator GetCreatorForUser(string userName) 
		{ 
			// Null, empty and whitespace-only names are rejected before any creator is built.
			if (string.IsNullOrWhiteSpace(userName)) 
			{ 
				throw new ArgumentException(string.Format("userName argument ('{0}') is not correct", userName ?? "null")); 
			} 

			return new InformationServiceProxyCreator(() => real.CreateConnection(userName)); 
		} 
	} 
} 
