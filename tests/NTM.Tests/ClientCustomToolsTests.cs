using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using ValteMex.NTM.Client.Tools;
using ValteMex.NTM.Common;
using Xunit;

namespace NTM.Tests
{
    /// <summary>
    /// The user's custom tools file in the machine's tools folder (put back afterwards): a file in the older
    /// binary format is read and rewritten as JSON; one holding another type is not read.
    /// </summary>
    public class ClientCustomToolsTests
    {
        [Serializable]
        public class NotATool
        {
            public static bool Created;

            [OnDeserialized]
            private void OnDeserialized(StreamingContext context)
            {
                Created = true;
            }
        }

        [Fact]
        public void BinaryFormatToolsFileIsReadAndRewrittenAsJson()
        {
            var tools = new CustomToolsCollection();
            tools.Add(new CustomToolDefinition { Name = "ping", Path = "/bin/ping", Command = "-c 1 ${IP}" });
            WithToolsFile(tools, () =>
            {
                Assert.Equal("/bin/ping", CustomToolsManager.GetTool("ping").Path);
                Assert.StartsWith("{", File.ReadAllText(ToolsFile).Trim());
            });
        }

        [Fact]
        public void BinaryFormatFileOfAnotherTypeIsNotRead()
        {
            NotATool.Created = false;
            WithToolsFile(new NotATool(), () =>
            {
                Assert.False(NotATool.Created);
                Assert.Empty(CustomToolsManager.GetTools());
            });
        }

        private static string ToolsFile => Path.Combine(ConfigsLocationHolder.CustomToolsFolder, $"{WindowsIdentity.GetCurrent().Name.Replace(Path.DirectorySeparatorChar, '_')}.cfg");

        private static void WithToolsFile(object content, Action check)
        {
            using (Shared.MachineFileLock.Take(ConfigsLocationHolder.ConfigFolderPath, "customtools.test.lock"))
            {
                Directory.CreateDirectory(ConfigsLocationHolder.CustomToolsFolder);
                var saved = File.Exists(ToolsFile) ? File.ReadAllBytes(ToolsFile) : null;
                try
                {
                    using (var stream = File.Create(ToolsFile))
                    {
                        new BinaryFormatter().Serialize(stream, content);
                    }

                    CustomToolsManager.LoadCustomToolsDefinitions();
                    check();
                }
                finally
                {
                    if (saved == null)
                    {
                        File.Delete(ToolsFile);
                    }
                    else
                    {
                        File.WriteAllBytes(ToolsFile, saved);
                    }

                    CustomToolsManager.LoadCustomToolsDefinitions();
                }
            }
        }
    }
}
