/*
 * Supplies local and UTC time behind an interface, so the system clock can be replaced.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Utility
{
    public interface IDateTimeProvider
    {
        DateTime GetLocalDateTime();

        DateTime GetUtcDateTime();
    }
}
