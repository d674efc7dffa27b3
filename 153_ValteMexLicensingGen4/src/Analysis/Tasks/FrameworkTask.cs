/*
 * Diagnostic task that finds installed MSI products whose publisher contains "valtemex" and
 * collects their install directories. It then searches each directory tree for the licensing
 * framework DLL and logs the product and file version of every copy it finds. Work runs in three
 * passes: products, then directories, then files. Each item in each pass has its own try block, so
 * one failure is logged and the pass moves on to the next item. The task always reports an
 * informative result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal class FrameworkTask : TaskBase, IDiagnosticTask
    {
        /// <summary>
        /// This is lowercase because it is compared against a lowercased publisher name.
        /// </summary>
        private const string ValteMexPublisherName = "valtemex";
        private const string LicensingFrameworkFileName = "ValteMex.Licensing.Gen4.dll";

        public string Name => TaskName;
        public string Id => "FrameworkTask";

        public override string TaskName => "Framework Task";
        
        internal override void Run()
        {
            // This list holds each install directory once. Directories are compared by exact,
            // case-sensitive string equality.
            var directories = new List<string>();

            Print("Loading list of MSI packages...");
            var products = MsiWrapper.EnumProducts();
            PrintFormat("{0} MSI packages found. Searching for ValteMex products...", products.Count);
            
            foreach (var product in products)
            {
                try
                {
                    // A product with a null or empty Publisher property is skipped.
                    var publisher = MsiWrapper.MsiGetProductInfo(product, "Publisher");

                    if (string.IsNullOrEmpty(publisher))
                    {
                        continue;
                    }

                    // The match is a substring test on the lowercased publisher. For example,
                    // "ValteMex Software Ltd" becomes "valtemex software ltd", which contains
                    // "valtemex", so it matches.
                    if (publisher.ToLower().Contains(ValteMexPublisherName))
                    {
                        var productName = MsiWrapper.MsiGetProductInfo(product, "InstalledProductName");
                        var installLocation = MsiWrapper.MsiGetProductInfo(product, "InstallLocation");

                        PrintFormat("Found product {0}, Publisher: {1}; Install location: {2}", productName, publisher, installLocation);

                        // Products with no install location add nothing. Two products with the
                        // same location add it only once.
                        if (!string.IsNullOrEmpty(installLocation) && !directories.Contains(installLocation))
                        {
                            directories.Add(installLocation);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Exception occurred when loading product properties for " + product, e);
                }
            }

            PrintFormat("{0} directories found", directories.Count);

            var licensingFrameworkFiles = new List<string>();
            
            foreach (var directory in directories)
            {
                try
                {
                    FindFrameworkFiles(directory, licensingFrameworkFiles);
                }
                catch (Exception e)
                {
                    Log.Error("Exception occurred when searching for license framework files in " + directory, e);
                }
            }

            foreach (var licensingFrameworkFile in licensingFrameworkFiles)
            {
                try
                {
                    // FileVersionInfo reads the version resource from the file. ProductVersion or
                    // FileVersion can be null when the resource lacks them.
                    var info = FileVersionInfo.GetVersionInfo(licensingFrameworkFile);

                    PrintFormat("File {0} - Product version {1}, File version: {2}", licensingFrameworkFile, info.ProductVersion, info.FileVersion);
                }
                catch (Exception e)
                {
                    Log.Error("Exception occurred when trying to obtain version info for " + licensingFrameworkFile, e);
                }
            }
        }
        
        /// <summary>
        /// FindFrameworkFiles walks the tree depth-first. In each directory it takes the files
        /// named exactly as the framework DLL and adds full paths not already in the list, then
        /// recurses into every subdirectory. An exception in any subdirectory, such as denied
        /// access, ends the rest of that walk and propagates to the caller's catch.
        /// </summary>
        private void FindFrameworkFiles(string directory, List<string> licensingFrameworkFiles)
        {
            var di = new DirectoryInfo(directory);
            
            // The file name is used as the search pattern. It has no wildcards, so only files with
            // exactly that name match, and only in this directory.
            var files = di.GetFiles(LicensingFrameworkFileName);

            if (files != null)
            {
                foreach (var fileInfo in files)
                {
                    if (!licensingFrameworkFiles.Contains(fileInfo.FullName))
                    {
                        licensingFrameworkFiles.Add(fileInfo.FullName);
                    }
                }
            }

            var subDirectories = di.GetDirectories();
            
            foreach (var subDirectory in subDirectories)
            {
                FindFrameworkFiles(subDirectory.FullName, licensingFrameworkFiles);
            }
        }

        public TestRunResult Run(System.Collections.Generic.Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }

        /// <summary>
        /// Order is 10.
        /// </summary>
        public int Order { get; set; } = 10;
    }
}
