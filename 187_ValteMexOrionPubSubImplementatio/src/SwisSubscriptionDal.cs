/*
 * Reads and writes System.Subscription entities through SWIS, always identified by their
 * EndpointAddress. Each public method opens its own connection and disposes it when done. An
 * upsert looks up any existing record's Uri, deletes that record and creates a new one, so an
 * update is a full replacement. Delete and existence checks use the same lookup helper and ask
 * only for the Uri.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.PubSub.Implementation
{
    public class SwisSubscriptionDal : ISwisSubscriptionDal
    {
        /// <summary>
        /// Property names used both as SWIS column names and as keys in the create dictionary.
        /// </summary>
        private static class SubscriptionProperty
        {
            public const string Uri = "Uri";
            public const string Query = "Query";
            public const string EndpointAddress = "EndpointAddress";
            public const string Binding = "Binding";
            public const string DataFormat = "DataFormat";
            public const string CredentialType = "CredentialType";
            public const string TTL = "TTL";
            public const string ReliableDelivery = "ReliableDelivery";
        }

        private readonly ISwisConnectionProxyCreator swisProxyCreator;

        public SwisSubscriptionDal(ISwisConnectionProxyCreator swisProxyCreator)
        {
            if (swisProxyCreator == null)
            {
                throw new ArgumentNullException("swisProxyCreator");
            }
            this.swisProxyCreator = swisProxyCreator;
        }

        public void UpsertSubscription(SwisSubscription swisSubscription)
        {
            if (swisSubscription == null)
            {
                throw new ArgumentNullException("swisSubscription");
            }
            // Only EndpointAddress and Query are required; Binding, DataFormat and CredentialType
            // may be null.
            if (swisSubscription.EndpointAddress == null)
            {
                throw new ArgumentNullException("EndpointAddress");
            }
            if (swisSubscription.Query == null)
            {
                throw new ArgumentNullException("Query");
            }

            // The lookup, delete and create all use this one connection.
            using (var swisConnection = swisProxyCreator.CreateSwisConnection())
            {
                // Retrieve existing subscription
                var dict = GetSubscriptionProperties(swisConnection,
                                                     swisSubscription.EndpointAddress,
                                                     new[] { SubscriptionProperty.Uri, SubscriptionProperty.Query });

                // Create new subscription
                var subscriptionProps = new Dictionary<string, object>
                                            {
                                                { SubscriptionProperty.EndpointAddress, swisSubscription.EndpointAddress},
                                                { SubscriptionProperty.Query, swisSubscription.Query},
                                                { SubscriptionProperty.Binding, swisSubscription.Binding},
                                                { SubscriptionProperty.DataFormat, swisSubscription.DataFormat},
                                                { SubscriptionProperty.CredentialType, swisSubscription.CredentialType},
                                                { SubscriptionProperty.ReliableDelivery, swisSubscription.ReliableDelivery}
                                            };

                // TTL is added only when positive, so 0 leaves the property unset on the new
                // record.
                if (swisSubscription.TTL > 0)
                {
                    subscriptionProps.Add(SubscriptionProperty.TTL, swisSubscription.TTL);
                }

                // Remove old subscription
                if (dict != null)
                {
                    // Uses the Uri read by the lookup. The old record is deleted before Create, so
                    // two records never share the address.
                    swisConnection.Delete(dict[SubscriptionProperty.Uri]);
                }

                // Creates the new record from the dictionary, so every field comes from the
                // argument and none is kept from the old record.
                swisConnection.Create("System.Subscription", subscriptionProps);
            }
        }

        /// <summary>
        /// Does nothing when no record has this address, which lets callers delete addresses that
        /// may not exist.
        /// </summary>
        public void DeleteSubscription(string endpointAddress)
        {
            if (endpointAddress == null)
            {
                throw new ArgumentNullException("endpointAddress");
            }

            using (var swisConnection = swisProxyCreator.CreateSwisConnection())
            {
                var dict = GetSubscriptionProperties(swisConnection, endpointAddress, SubscriptionProperty.Uri);

                if (dict != null)
                {
                    swisConnection.Delete(dict[SubscriptionProperty.Uri]);
                }
            }
        }

        public bool SubscriptionExists(string endpointAddress)
        {
            if (endpointAddress == null)
            {
                throw new ArgumentNullException("endpointAddress");
            }

            using (var swisConnection = swisProxyCreator.CreateSwisConnection())
            {
                var dict = GetSubscriptionProperties(swisConnection, endpointAddress, SubscriptionProperty.Uri);

                // True when at least one record has the address.
                return dict != null;
            }
        }

        private static Dictionary<string, string> GetSubscriptionProperties(SwisConnectionProxy connection, string endpointAddress, params string[] properties)
        {
            string query = "SELECT " + string.Join(",", properties) + " FROM System.Subscription WHERE " + SubscriptionProperty.EndpointAddress + " = @endpointAddress";
            var parameters = new Dictionary<string, object> { { "endpointAddress", endpointAddress } };
            var table = connection.Query(query, parameters);

            if (table.Rows.Count <= 0)
            {
                return null;
            }
            return properties.ToDictionary(property => property, property => table.Rows[0][property].ToString());
        }
    }
}
