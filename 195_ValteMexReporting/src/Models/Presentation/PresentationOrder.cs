/*
 * Presentation-order bit groups; ReformatText's bits 20–22 contain ApplyIcon's bit 21, and
 * Structural's bits 24–26 contain AnchorText's bit 25.
 */
using System;

namespace ValteMex.Reporting.Models.Presentation
{
    [Flags]
    public enum PresentationOrder
    {
        NotSpecified = 0,
        Exclusive = 7 << 28,
        CoerceToText = 7 << 16,
        ApplyIcon = 1 << 21,
        ReformatText = 7 << 20,
        AnchorText = 1 << 25,
        Structural = 7 << 24
    }
}
