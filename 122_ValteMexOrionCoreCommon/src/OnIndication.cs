/*
 * Callback signature for one indication on a subscription, with optional bulk and track-back ids
 * that default to null.
 */
using System;
using ValteMex.InformationService.Contract2.PubSub;

namespace ValteMex.Orion.Core.Common
{
    public delegate void OnIndication(string subscriptionId, Indication indication, Guid? idBulk = null, Guid? idTrackBack = null);
}
