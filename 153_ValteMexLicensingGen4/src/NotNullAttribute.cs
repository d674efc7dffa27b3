/*
 * Declares an internal attribute type that has no members.
 */
using System;

namespace ValteMex.Licensing.Gen4
{
    internal class NotNullAttribute : Attribute
    {
    }
}
