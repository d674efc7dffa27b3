/*
 * Signals that required packages are absent from the product catalog, listing each as "name:
 * version" in a message built once at construction. That message lives in its own field and
 * overrides Exception.Message, so GetObjectData and the serialization constructor carry it under a
 * separate key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using ValteMex.ReleaseManagement.Model;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class MissingRequiredProductsFromProductCatalogException : Exception
    {
        private const string Listofmissingproductsmessage = "ListOfMissingProductsMessage";
        readonly string listOfMissingProductsMessage;
        public IEnumerable<PackageReference> MissingPackageReferences { get; private set; }

        public MissingRequiredProductsFromProductCatalogException(IEnumerable<PackageReference> missingPackageReference)
        {
            // Must stay ahead of CreateIds, whose Substring(1) throws ArgumentOutOfRangeException
            // on an empty sequence because the built string would then be empty.
            Require.NotEmpty(missingPackageReference, "missingPackageReference");
            // The given sequence is stored as is, so a lazy one is enumerated again on each read.
            MissingPackageReferences = missingPackageReference;
            listOfMissingProductsMessage = "List of required product that are missing from product catalog: " + CreateIds(missingPackageReference);
        }

        protected MissingRequiredProductsFromProductCatalogException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            listOfMissingProductsMessage = (string)info.GetValue(Listofmissingproductsmessage, typeof(string));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(Listofmissingproductsmessage, listOfMissingProductsMessage);
        }

        private static string CreateIds(IEnumerable<PackageReference> missingPackageReferences)
        {
            // Prefixes every entry with a comma and then drops the first character: A 1.0 and B
            // 2.0 give ",A: 1.0,B: 2.0", returned as "A: 1.0,B: 2.0".
            return missingPackageReferences.Aggregate(new StringBuilder(), (acc, next) => acc.AppendFormat(",{0}: {1}", next.Name, next.Version)).ToString().Substring(1);
        }

        public override string Message => listOfMissingProductsMessage;
    }
}
