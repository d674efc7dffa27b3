/*
 * Keeps one in-memory collection of custom tool definitions per Windows account and mirrors it to
 * a JSON file named after that account. The static constructor builds the file path and loads the
 * file. Adding, removing and clearing all run under one lock through ChangeCollection, which backs
 * up the file, applies the change, rewrites the whole file and deletes the backup, or restores the
 * backup and rethrows on failure. Loading falls back to an empty collection when the file is
 * absent or unreadable, and converts an older binary-format file to JSON in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ValteMex.Logging;
using ValteMex.NTM.Common;

namespace ValteMex.NTM.Client.Tools
{
    static class CustomToolsManager
    {
        /// <summary>
        /// Serializes loading and every change, so the collection and its file are rewritten by one
        /// thread at a time.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private static readonly Log Log = new Log();
        /// <summary>
        /// Stays null when no Windows identity is available.
        /// </summary>
        [CanBeNull] private static string _configPath;
        private static CustomToolsCollection tools;

        static CustomToolsManager()
        {
            using (var wi = System.Security.Principal.WindowsIdentity.GetCurrent())
            {
                if (wi == null) return;

                _configPath = Path.Combine(ConfigsLocationHolder.CustomToolsFolder, $"{wi.Name.Replace(Path.DirectorySeparatorChar, '_')}.cfg");
                if (!Directory.Exists(ConfigsLocationHolder.CustomToolsFolder))
                {
                    Directory.CreateDirectory(ConfigsLocationHolder.CustomToolsFolder);
                }
            }
            LoadCustomToolsDefinitions();
        }
        
        /// <summary>
        /// Replaces the whole collection object each time, so it can be called again to reload from
        /// disk.
        /// </summary>
        public static void LoadCustomToolsDefinitions()
        {
            lock (SyncRoot)
            {
                // A missing file is not an error: the user simply starts with an empty collection.
                if (!File.Exists(_configPath))
                {
                    tools = new CustomToolsCollection();
                    return;
                }

                try
                {
                    // Load in JSON format
                    var settings = new JsonSerializerSettings { Formatting = Formatting.Indented };
                    // DeserializeObject returns null for text holding no JSON value or a literal
                    // null, so the fallback keeps tools non-null.
                    tools = JsonConvert.DeserializeObject<CustomToolsCollection>(File.ReadAllText(_configPath), settings) ?? new CustomToolsCollection();
                }
                catch (JsonReaderException e)
                {
                    // A binary-format file is not valid JSON, so the reader fails here and the
                    // file is read again as binary; other exception types go to the last catch
                    // instead.
                    Log.Warn("Converting the Binaryformat file to json format", e);
                    try
                    {
                        // Convert deprecated Binaryformat file to json format
                        using (var stream = File.OpenRead(_configPath))
                        {
                            // The binder limits which types the stream may name, so a file
                            // describing anything beyond the collection and its definitions throws
                            // SerializationException and ends in the empty collection below.
                            var formatter = new BinaryFormatter { Binder = new ToolsBinder() };
#pragma warning disable SYSLIB0011
                            tools = (CustomToolsCollection)formatter.Deserialize(stream);
#pragma warning restore SYSLIB0011
                        }

                        var settings = new JsonSerializerSettings { Formatting = Formatting.Indented };
                        var json = JsonConvert.SerializeObject(tools, settings);

                        // Rewriting the file as JSON means the next load takes the JSON path, so
                        // this conversion runs once per file.
                        File.WriteAllText(_configPath, json);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn("Cannot deserialize tools collection", ex);
                        tools = new CustomToolsCollection();
                    }
                }
                catch (Exception e)
                {
                    Log.Warn("Cannot deserialize tools collection", e);
                    tools = new CustomToolsCollection();
                }
            }
        }

        /// <summary>
        /// Add tool to the collection
        /// </summary>
        /// <param name="definition"></param>
        public static void AddTool(CustomToolDefinition definition)
        {
            lock (SyncRoot)
            {
                ChangeCollection(() => { tools.Add(definition); });
            }
        }
        
        /// <summary>
        /// Remove tool from the collection
        /// </summary>
        /// <param name="name"></param>
        public static void RemoveTool(string name)
        {
            lock (SyncRoot)
            {
                ChangeCollection(() => { tools.Remove(name); });
            }
        }

        /// <summary>
        /// Remove all tools from the collection
        /// </summary>
        public static void CrearTools()
        {
            lock (SyncRoot)
            {
                ChangeCollection(() => { tools.Clear(); });
            }
        }
        
        /// <summary>
        /// return dictionary with tools
        /// </summary>
        public static Dictionary<string, CustomToolDefinition> GetTools()
        {
            return tools.GetAll();
        }

        /// <summary>
        /// return tool by name
        /// </summary>
        /// <param name="name"></param>
        public static CustomToolDefinition GetTool(string name)
        {
            return tools.GetDefinition(name);
        }

        /// <summary>
        /// do action, if while that was some error, rollback to the latest changes
        /// the reason of that is problem, when after adding, custom tools collection can be cleared
        /// </summary>
        /// <param name="action"></param>
        private static void ChangeCollection(Action action)
        {
            // The backup sits beside the config, for example DOMAIN_user.cfg.backup, and each
            // change overwrites it.
            var backupPath = $"{_configPath}.backup";
            try
            {
                if (File.Exists(_configPath))
                {
                    // The copy is made before the action, so the last saved state survives a
                    // failed write; with no file yet there is nothing to restore.
                    File.Copy(_configPath, backupPath, true);
                }

                // Runs while the caller holds SyncRoot, so the mutation and the full rewrite below
                // happen together.
                action();
                
                var settings = new JsonSerializerSettings { Formatting = Formatting.Indented };
                var json = JsonConvert.SerializeObject(tools, settings);

                File.WriteAllText(_configPath, json);
                // The backup is deleted only after the new file has been fully written.
                DeleteFile(backupPath);
            }
            catch (Exception e)
            {
                if (File.Exists(backupPath))
                {
                    // Puts the pre-change file back, and the exception is then rethrown so the
                    // caller sees the failure.
                    File.Copy(backupPath, _configPath, true);
                }

                Log.Error("Cannot add tool", e);
                throw;
            }
        }

        private static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Binds only the two types that a binary-format tools file holds; a file naming any other
        /// type is refused before that type is created.
        /// </summary>
        private sealed class ToolsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the type's full name is compared; the assembly name is not consulted.
                if (typeName == typeof(CustomToolsCollection).FullName) return typeof(CustomToolsCollection);
                if (typeName == typeof(CustomToolDefinition).FullName) return typeof(CustomToolDefinition);
                throw new SerializationException($"{typeName} is not a custom tools type");
            }
        }
    }
}
