/*
 * Declares an exception type with no members beyond those of Exception.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Common.API.Exceptions
{
    public class InvalidTokenException : Exception
    {
    }
}
