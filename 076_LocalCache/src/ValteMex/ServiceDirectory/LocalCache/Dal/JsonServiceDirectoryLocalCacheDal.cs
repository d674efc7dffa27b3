using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.ServiceDirectory.Utils;

namespace ValteMex.ServiceDirectory.LocalCache.Dal
{
    /// <summary>
    /// Stores the entries as JSON in one file; with change monitoring on, a change of the file made by
    /// another process (the Service Directory) raises <see cref="Changed"/>.
    /// </summary>
    public sealed class JsonServiceDirectoryLocalCacheDal : IServiceDirectoryLocalCacheDal, IDisposable
    {
        private readonly string filePath;
        private readonly FileSystemWatcher watcher;

        public JsonServiceDirectoryLocalCacheDal(string directoryPath, string fileName, bool monitorChanges)
        {
            if (directoryPath == null) throw new ArgumentNullException(nameof(directoryPath));
            if (fileName == null) throw new ArgumentNullException(nameof(fileName));

            this.filePath = Path.Combine(directoryPath, fileName);

            if (monitorChanges)
            {
                Directory.CreateDirectory(directoryPath);
                this.watcher = new FileSystemWatcher(directoryPath, fileName)
                {
                    NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size
                };
                this.watcher.Changed += this.OnFileChanged;
                this.watcher.Created += this.OnFileChanged;
                this.watcher.Deleted += this.OnFileChanged;
                this.watcher.Renamed += this.OnFileChanged;
                this.watcher.EnableRaisingEvents = true;
            }
        }

        public event EventHandler Changed;

        public void Save(IEnumerable<ServiceDirectoryEntry> entries)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.filePath));
            // Written to a temporary file first, so readers never see a half-written file.
            var tempPath = this.filePath + ".tmp";
            File.WriteAllText(tempPath, JsonHelper.ToJson(new List<ServiceDirectoryEntry>(entries)));
            if (File.Exists(this.filePath))
            {
                File.Replace(tempPath, this.filePath, null);
            }
            else
            {
                File.Move(tempPath, this.filePath);
            }
        }

        public IEnumerable<ServiceDirectoryEntry> Load()
        {
            if (!File.Exists(this.filePath))
            {
                return new List<ServiceDirectoryEntry>();
            }

            return JsonHelper.FromJson<List<ServiceDirectoryEntry>>(File.ReadAllText(this.filePath))
                   ?? new List<ServiceDirectoryEntry>();
        }

        public void Dispose()
        {
            this.watcher?.Dispose();
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            this.Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
