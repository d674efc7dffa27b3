/*
 * Marker attribute; NotifyDbPollerFilter checks it on both controllers and actions.
 */
using System;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Attributes
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public sealed class NotifyDbPollerAttribute : Attribute
    {
    }
}
