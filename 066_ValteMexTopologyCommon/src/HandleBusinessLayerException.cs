/*
 * Callback signature that receives an exception raised in the business layer.
 */
using System;

namespace ValteMex.Topology.Common
{
    public delegate void HandleBusinessLayerException(Exception ex);
}
