/*
 * Reports pairs of installed products that conflict with other products, keeping the pairs for the
 * message text and for serialization. Subclasses choose through the report flag whether
 * GetObjectData writes the pairs, their text forms and an optional bottom message. The
 * deserializing constructor reads the pairs back only when that flag was stored as true. Message
 * appends one line per pair to the base message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions
{
    public abstract class EnvironmentIncompatibleException : AlgorithmInputValidationException
    {
        public IEnumerable<Tuple<ProductModel, ProductModel>> IncompatiblePairs { get; private set; }

        protected EnvironmentIncompatibleException(string message, IEnumerable<Tuple<ProductModel, ProductModel>> incompatiblePairs, bool reportProducts = false)
            : base(message, reportProducts)
        {
            Require.NotEmpty(incompatiblePairs, "incompatiblePairs");
            IncompatiblePairs = incompatiblePairs;
        }

        protected EnvironmentIncompatibleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Mirrors GetObjectData, which writes the pairs only when ReportProducts is true;
            // reading the key otherwise would throw, since SerializationInfo would have no such
            // entry.
            if (info.GetBoolean("ReportProducts"))
            {
                // The cast to an array matches the ToArray form in which GetObjectData stored the
                // pairs.
                IncompatiblePairs = (Tuple<ProductModel, ProductModel>[])info.GetValue("IncompatiblePairs", typeof(Tuple<ProductModel, ProductModel>[]));
            } 
        }


        private readonly string bottomMessage;
        protected EnvironmentIncompatibleException(string message, string bottomMessage, IEnumerable<Tuple<ProductModel, ProductModel>> incompatiblePairs, bool v)
            :base(message, v)
        {
            this.bottomMessage = bottomMessage;
            Require.NotEmpty(incompatiblePairs, "incompatiblePairs");
            IncompatiblePairs = incompatiblePairs;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            if (ReportProducts)
            {
                info.AddValue("IncompatiblePairs", IncompatiblePairs.ToArray());
                // Products stores each pair already formatted as text, alongside the raw pairs.
                info.AddValue("Products", IncompatiblePairs.Select(GetPairStringRepresentation).ToArray());
                info.AddValue("AdditionalMessage", bottomMessage);
                info.AddValue("KbArticleLink", "https://support.vendor.example/documentation/kbloader.aspx?kb=MT91531");
            }
        }

        public override string Message
        {
            get
            {
                // For one pair of A 1.0 and B 2.0, the result is the base message, a line break,
                // then "Installed A 1.0 is incompatible with B 2.0." and a line break.
                var stringBuilder = new System.Text.StringBuilder(base.Message);
                if (IncompatiblePairs.Any())
                {
                    stringBuilder.AppendLine();

                    foreach (var incompatiblePairAsString in IncompatiblePairs.Select(GetPairStringRepresentation))
                    {
                        stringBuilder.AppendLine(incompatiblePairAsString);
                    }
                }
                return stringBuilder.ToString();
            }
        }

        private string GetPairStringRepresentation(Tuple<ProductModel, ProductModel> pair)
        {
            return "Installed " + pair.Item1.Name + " " + pair.Item1.DisplayVersion + " is incompatible with " + pair.Item2.Name + " " + pair.Item2.DisplayVersion + ".";
        }
    }
}
