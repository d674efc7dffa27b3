/*
 * Builds one compiled XML schema set from an embedded base manifest schema plus a schema from each
 * section loader, then uses it to validate manifest documents and turn them into an IManifest. The
 * schema set is built once in the constructor. LoadFromXml validates against it, hands the root's
 * child elements to every section loader in turn and collects all the sections they return.
 * Package info comes from the single MetadataSection among them. Validation events from both steps
 * go through SchemaValidationEventCollector, which logs them and remembers whether any was an
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.Build;
using ValteMex.Packaging.Core.ManifestSections.Metadata;

namespace ValteMex.Packaging.Core.Build
{
   public sealed class ManifestLoader : IManifestLoader
   {
      private static readonly Log Log = new Log();

      /// <summary>
      /// Enumerated once to build the schema set and again on every LoadFromXml call, so the same
      /// loaders supply both the schemas and the section parsing.
      /// </summary>
      private readonly IEnumerable<IManifestSectionLoader> sectionLoaders;
      private readonly XmlSchemaSet SchemaSet;

      public ManifestLoader(IEnumerable<IManifestSectionLoader> sectionLoaders)
      {
         ParameterCheck.IsNotNull(sectionLoaders, "sectionLoaders", "Invalid list of loaders.");

         this.sectionLoaders = sectionLoaders;

         this.SchemaSet = ManifestLoader.CreateSchemaSet(sectionLoaders);
      }

      /// <summary>
      /// Validation callback holder that logs each event at its severity and latches Error on the
      /// first error-severity event; warnings are only logged and never set it.
      /// </summary>
      private class SchemaValidationEventCollector
      {
         public bool Error { get; private set; }

         public void Handler(object sender, ValidationEventArgs e)
         {
            switch (e.Severity)
            {
            case XmlSeverityType.Error:
               if (e.Exception != null)
               {
                  Log.Error(e.Message, e.Exception);
               }
               else
               {
                  Log.Error(e.Message);
               }

               Error = true;
               break;

            case XmlSeverityType.Warning:
               if (e.Exception != null)
               {
                  Log.Warn(e.Message, e.Exception);
               }
               else
               {
                  Log.Warn(e.Message);
               }

               break;

            default:
               // XmlSeverityType defines only Error and Warning, so only a value outside those two
               // reaches this branch.
               throw new ArgumentOutOfRangeException();
            }
          
         }
      }

      private class Manifest : IManifest
      {
         public IPackageInfo PackageInfo { get; set; }
         public IEnumerable<IManifestSection> ManifestSections { get; set; }

         public override string ToString()
         {
            return this.PackageInfo.ToString();
         }
      }

      private static XmlSchemaSet CreateSchemaSet(IEnumerable<IManifestSectionLoader> sectionLoaders)
      {
         var schemaSet = new XmlSchemaSet();

         XmlSchema baseSchema = null;
         try
         {
            // The resource holds the schema text itself, which this reader constructor parses as a
            // whole document.
            using (var reader = new XmlTextReader(Properties.Resources.ManifestSchema, XmlNodeType.Document, null))
            {
               var errorCollector = new SchemaValidationEventCollector();
               var schema = XmlSchema.Read(reader, errorCollector.Handler);
               schema.SourceUri = "ManifestSchema.xsd";
               
               schemaSet.Add(schema);

               baseSchema = schema;
            }
         }
         catch (Exception e)
         {
            // Any failure reading the base schema is logged and rethrown wrapped, so no loader is
            // ever built without it.
            var msg = "Error loading base manifest schema";
            Log.Error(msg, e);
            throw new Exception(msg, e);
         }


         foreach (var sectionLoader in sectionLoaders)
         {
            try
            {
               // A loader may return a null reader to contribute no schema; a using block on a
               // null reference is allowed and disposes nothing.
               var (sectionReader,sectionName) = sectionLoader.CreateManifestSchemaReader();
               using (sectionReader)
               {
                  if (sectionReader != null)
                  {
                     var collector = new SchemaValidationEventCollector();
                     var sectionSchema = XmlSchema.Read(sectionReader, collector.Handler);

                     // Including the base schema lets each section schema refer to the base
                     // definitions; baseSchema is non-null here because a failed base read has
                     // already thrown.
                     var baseIncl = new XmlSchemaInclude();
                     baseIncl.Schema = baseSchema;
                     sectionSchema.Includes.Add(baseIncl);

                     sectionSchema.SourceUri = sectionName;

                     schemaSet.Add(sectionSchema);
                  }
               }
            }
            catch (Exception e)
            {
               var msg = "Error loading section manifest schema {0}: " + sectionLoader.GetType().FullName;
               Log.Error(msg, e);
               throw new Exception(msg, e);
            }
         }

         // Compile must run after every schema is added, because it resolves the includes and
         // readies the set for Validate.
         schemaSet.Compile();

         return schemaSet;
      }

      public IManifest LoadFromXml(XDocument xmlDocument)
      {
         ParameterCheck.IsNotNull(xmlDocument, "xmlDocument", "You must provide valid XML document.");

         var errorCollector = new SchemaValidationEventCollector();
         // Validation reports through the collector instead of throwing, so the Error flag has to
         // be checked afterwards; warnings alone let loading go on.
         xmlDocument.Validate(SchemaSet, errorCollector.Handler);

         if (errorCollector.Error)
         {
            throw new InvalidOperationException("Manifest does not conform to expected schema");
         }
         XElement[] manifestRootElements = xmlDocument.Root.Elements().ToArray();
         var manifestSections = new List<IManifestSection>();
         // With no child elements no loader is asked, the list stays empty and the Single call
         // below throws.
         if (manifestRootElements.Length != 0)
         {
            foreach (var loader in sectionLoaders)
            {
               // Every loader sees every root element and picks out its own sections from them.
               var sections = loader.LoadManifestSections(manifestRootElements);
               manifestSections.AddRange(sections);
            }
         }

         // Single throws InvalidOperationException unless exactly one MetadataSection came back
         // across all loaders, for example when two loaders each return one.
         IPackageInfo packageInfo = manifestSections.OfType<MetadataSection>().Single().ToPackageInfo();

         return new Manifest { PackageInfo = packageInfo, ManifestSections = manifestSections};
      }

   }
}
