/*
 * Marker attribute with no members that NotifyDbPollerFilter looks for on controllers and actions.
 */
using System;

namespace ValteMex.Orion.HealthPage.WebApi.Controllers
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class NotifyDbPollerAttribute : Attribute
    {
    }
}
