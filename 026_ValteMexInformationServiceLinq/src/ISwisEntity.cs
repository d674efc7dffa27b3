/*
 * Declares entities that carry a readable and writable Uri string.
 */
using System;

namespace ValteMex.InformationService.Linq
{
    public interface ISwisEntity
    {
        string Uri { get; set; }
    }
}
