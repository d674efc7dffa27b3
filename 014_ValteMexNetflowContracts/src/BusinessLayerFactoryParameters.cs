/*
 * Optional retry settings for BusinessLayerFactory.Create; a null value leaves the matching query
 * setting unapplied.
 */
using System;

namespace ValteMex.Netflow.Contracts
{
    public class BusinessLayerFactoryParameters
    {
        public TimeSpan? RetryTimeout { get; set; }
        public TimeSpan? RetryAttemptDelay { get; set; }
    }
}
