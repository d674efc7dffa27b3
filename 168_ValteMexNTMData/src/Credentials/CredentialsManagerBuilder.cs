/*
 * Creates a CredentialsManager preloaded with handlers for SNMP v2, SNMP v3 and username/password
 * credentials, all sharing the given data-accessor factory. A null factory is rejected before
 * anything is built.
 */
using System;
using ValteMex.NTM.Data.Credentials.Handlers;

namespace ValteMex.NTM.Data.Credentials
{
    public class CredentialsManagerBuilder : ICredentialsManagerBuilder
    {
        public ICredentialsManager Build(DataAccessorsFactoryBase factory)
        {
            if (factory == null)
            {
                throw new ArgumentException("factory");
            }

            // The collection initializer adds to the list the constructor already created, and
            // this order decides which handler wins if two claim the same type.
            return new CredentialsManager()
            {
                Handlers =
                    {
                        new SnmpV2CredentialsHandler(factory),
                        new SnmpV3CredentialsHandler(factory),
                        new UsernamePasswordCredentialsHandler(factory)
                    }
            };
        }
    }
}
