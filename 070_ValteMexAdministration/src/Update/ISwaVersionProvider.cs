/*
 * Declares a read-only System.Version property as the whole contract.
 */
namespace ValteMex.Administration.Update
{
    using System;

    public interface ISwaVersionProvider
    {
        Version Version { get; }
    }
}
