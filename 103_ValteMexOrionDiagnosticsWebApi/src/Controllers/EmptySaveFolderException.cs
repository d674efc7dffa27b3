/*
 * Thrown when the diagnostics save folder cannot be read from the registry. It carries a fixed
 * message and a constructor for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Diagnostics.WebApi.Controllers
{
    [Serializable]
    public class EmptySaveFolderException : Exception
    {
        public EmptySaveFolderException(): base("Diagnostics save folder registry key value does not exist or empty.")
        {
        }

        protected EmptySaveFolderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
