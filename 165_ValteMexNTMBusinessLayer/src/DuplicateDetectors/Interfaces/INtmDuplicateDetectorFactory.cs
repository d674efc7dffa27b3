/*
 * Resolves a detector description string to its generator or its type.
 */
using System;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces
{
    public interface INtmDuplicateDetectorFactory
    {
        INtmDuplicateDetectorGenerator Create(string description);

        Type GetTypeByDescription(string description);
    }
}
