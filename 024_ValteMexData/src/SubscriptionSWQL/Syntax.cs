/*
 * Subscription query value types and strict-mode settings.
 */
using System;

namespace ValteMex.Data.SubscriptionSWQL
{
    /// <summary>
    /// Numbered 0 to 8, unlike the other ValueType: Int is 2 here but 84 there.
    /// </summary>
    public enum ValueType
    {
        Boolean = 0,
        DateTime = 1,
        Int = 2,
        Long = 3,
        Float = 4,
        Double = 5,
        Identifier = 6,
        String = 7,
        NULL = 8,
    }
    public enum StrictMode
    {
        None = 0,
        LogOnly = 1,
        ThrowException = 2,
    }
}
