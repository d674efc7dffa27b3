/*
 * Resolves configured detector names to detector generator types and instances. The type provider
 * accepts types implementing INtmDuplicateDetectorGenerator and keys each one by that generator's
 * Description, so a configured name must equal some generator's Description; Create then builds
 * the instance for that name and casts it to the generator interface.
 */
using System;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common
{
    internal class NtmDeduplicatorsGeneratorTypeProvider : ObjectTypeProviderBase
    {
        protected override string GetTypeIdentifier(Type type)
        {
            // Getting the key means building a throwaway instance through
            // Activator.CreateInstance, so each supported generator needs a public parameterless
            // constructor.
            INtmDuplicateDetectorGenerator generator = (INtmDuplicateDetectorGenerator)Activator.CreateInstance(type);
            return generator.Description;
        }

        protected override bool IsSupportedType(Type type)
        {
            string genTypeName = typeof(INtmDuplicateDetectorGenerator).FullName;

            // The interface is looked up by full name with ignoreCase false, so the match is
            // case-sensitive.
            return type.GetInterface(genTypeName, false) != null;
        }
    }

    public class NtmDuplicateDetectorFactory : ObjectTypeFactoryBase<NtmDuplicateDetectorFactory>, INtmDuplicateDetectorFactory
    {
        public NtmDuplicateDetectorFactory() : base(new NtmDeduplicatorsGeneratorTypeProvider())
        {
        }

        public NtmDuplicateDetectorFactory(IObjectTypeProvider provider) : base(provider)
        {
        }

        public new static INtmDuplicateDetectorFactory GetInstance()
        {
            return _GetInstance();
        }

        public new INtmDuplicateDetectorGenerator Create(string description)
        {
            return (INtmDuplicateDetectorGenerator)CreateObjectInstance(description);
        }

        public Type GetTypeByDescription(string description)
        {
            return GetObjectTypeByName(description);
        }
    }
}
