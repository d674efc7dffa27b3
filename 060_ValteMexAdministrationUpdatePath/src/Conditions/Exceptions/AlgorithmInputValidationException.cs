/*
 * Defines the shared base for exceptions raised when the update path inputs fail a check, carrying
 * an optional list of the products at fault. The list is always shown in Message when present. It
 * survives serialization only when ReportProducts is true: GetObjectData writes the list under
 * that condition, and the serialization constructor reads it back only under the same condition.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;

#endregion

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions
{
    public abstract class AlgorithmInputValidationException : Exception
    {
        /// <summary>
        /// Chains to the message-only constructor first, so ReportProducts is set before the
        /// product list is checked for null and stored.
        /// </summary>
        protected AlgorithmInputValidationException(string message, IEnumerable<ProductModel> productsWithErrors, bool reportProducts = false)
            : this(message, reportProducts)
        {
            Require.NotNull(productsWithErrors, "productsWithErrors");

            this.ProductsWithErrors = productsWithErrors;
        }

        protected AlgorithmInputValidationException(string message, bool reportProducts = false)
            : base(message)
        {
            this.ReportProducts = reportProducts;
        }

        protected AlgorithmInputValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // ReportProducts is always written by GetObjectData, so it is read unconditionally
            // here.
            this.ReportProducts = info.GetBoolean("ReportProducts");
            if (this.ReportProducts)
            {
                // Scanning the entries instead of calling GetValue directly avoids the
                // SerializationException GetValue throws for a missing name, because the list is
                // absent when it was empty.
                foreach (SerializationEntry entry in info)
                {
                    if (entry.Name == "ProductsWithErrors")
                    {
                        // The list was written as an array, so it is cast back to ProductModel[].
                        this.ProductsWithErrors = (ProductModel[])info.GetValue("ProductsWithErrors", typeof(ProductModel[]));
                    }
                }
            }
        }

        public IEnumerable<ProductModel> ProductsWithErrors { get; private set; }

        public bool ReportProducts { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("ReportProducts", this.ReportProducts);
            // Nothing is written for an empty list even with ReportProducts true, so
            // deserialization then leaves ProductsWithErrors unset.
            if (this.ReportProducts && !ProductsWithErrors.IsNullOrEmpty())
            {
                info.AddValue("ProductsWithErrors", this.ProductsWithErrors.ToArray());
                info.AddValue("Products", this.ProductsWithErrors.Select(x => string.Format("{0} {1}", x.Name, x.Version)).ToArray());
            }
        }

        /// <summary>
        /// Appends one line per product whenever the list is non-empty, whatever ReportProducts
        /// says; a product named A with Id a1 and version 2.0 yields "A (a1) 2.0".
        /// </summary>
        public override string Message
        {
            get
            {
                StringBuilder sb = new StringBuilder(base.Message);
                if (!this.ProductsWithErrors.IsNullOrEmpty())
                {
                    sb.AppendLine();
                    sb.AppendLine("Products with errors:");
                    foreach (var product in this.ProductsWithErrors)
                    {
                        sb.AppendLine(string.Format("{0} ({1}) {2}", product.Name, product.Id, product.Version));
                    }
                }

                return sb.ToString();
            }
        }
    }
}
