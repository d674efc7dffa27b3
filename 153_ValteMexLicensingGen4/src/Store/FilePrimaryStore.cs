using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// The primary store kept in one machine-wide file: the store XML, protected by the license data
    /// protector. The ancillary store keeps a SHA-1 of the file; a file that has no recorded hash or
    /// does not match it, or that cannot be decrypted or read, leaves the store corrupt and unused.
    /// </summary>
    public class FilePrimaryStore : IPrimaryStore
    {
        private static readonly Log _log = new Log();

        private readonly IAncillaryStore _ancillary;
        private readonly string _filePath;
        private readonly List<EventHandler<EventArgs>> _listeners = new List<EventHandler<EventArgs>>();
        private XmlDocument _document;
        private FileSystemWatcher _watcher;
        private bool _watchingPaused;
        private long _revision;

        public FilePrimaryStore() : this((ILicenseValidator)null, null, null, null, (XmlDocument)null)
        {
        }

        public FilePrimaryStore(ILicenseValidator validator, IAncillaryStore ancillary, InternalSettings settings, string filePath, XmlDocument document)
        {
            Validator = validator ?? new LicenseValidator();
            _ancillary = ancillary;
            InternalSettings = settings ?? new InternalSettings();
            _filePath = filePath;
            _document = document;
        }

        public FilePrimaryStore(byte[] primaryKey, IAncillaryStore ancillary, InternalSettings settings, string filePath)
            : this(new LicenseValidator(new VirtualHardwareDetails(primaryKey)), ancillary, settings, filePath, null)
        {
        }

        public bool IsCorrupt { get; protected set; }

        public IAncillaryStore AncillaryStore => _ancillary ?? Store.AncillaryStoreFactory.Store;

        public InternalSettings InternalSettings { get; }

        public LicenseContainerRoot ContainerRoot { get; private set; }

        public ILicenseValidator Validator { get; }

        public long InternalRevision => _revision;

        public string GetFilePath(bool makeSureFolderExists)
        {
            var path = _filePath ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "lcslrw", "ls.cfg");
            if (makeSureFolderExists)
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        public AncillaryEncData GetFreshSymmetricDetails()
        {
            using (var aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.GenerateKey();
                aes.GenerateIV();
                return new AncillaryEncData
                {
                    Key = aes.Key,
                    InitVector = aes.IV,
                    Algorithm = "http://www.w3.org/2001/04/xmlenc#aes256-cbc"
                };
            }
        }

        public virtual bool Initialize()
        {
            ContainerRoot?.Dispose();
            ContainerRoot = null;
            IsCorrupt = false;

            XmlDocument doc = _document;
            _document = null;
            if (doc == null)
            {
                try
                {
                    doc = Exists() ? Read() : NewDocument();
                }
                catch (Exception ex)
                {
                    _log.Error("Unable to read the license store.", ex);
                    doc = null;
                }
            }

            if (doc == null)
            {
                IsCorrupt = true;
                ContainerRoot = new LicenseContainerRoot(this, NewDocument(), Transform.MakeValidatedLicenseData);
                return false;
            }

            ContainerRoot = new LicenseContainerRoot(this, doc, Transform.MakeValidatedLicenseData);
            _revision++;
            StartWatching();
            return true;
        }

        private XmlDocument Read()
        {
            if (!LoadBytes(out var content) || content == null)
                return null;

            var expected = AncillaryStore.StoreHash;
            if (expected == null || !expected.SequenceEqual(Hash(content)))
            {
                _log.Warn("The license store has no recorded hash or does not match it.");
                return null;
            }

            var doc = new XmlDocument();
            using (var stream = new MemoryStream(Obfuscate(content, false)))
            {
                doc.Load(stream);
            }
            return doc;
        }

        private static XmlDocument NewDocument()
        {
            var doc = new XmlDocument();
            var root = doc.CreateElement("store");
            root.SetAttribute("createdDate", DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
            doc.AppendChild(root);
            return doc;
        }

        private static byte[] Hash(byte[] content)
        {
            using (var sha1 = SHA1.Create())
            {
                return sha1.ComputeHash(content);
            }
        }

        public bool Save()
        {
            if (IsCorrupt || ContainerRoot == null || !ContainerRoot.IsValid)
                return false;

            PauseWatching();
            try
            {
                byte[] plain;
                using (var stream = new MemoryStream())
                {
                    using (var writer = XmlWriter.Create(stream))
                    {
                        ContainerRoot.Export(writer);
                    }
                    plain = stream.ToArray();
                }
                var content = Obfuscate(plain, true);
                if (!SaveBytes(content))
                    return false;
                AncillaryStore.StoreHash = Hash(content);
                _revision++;
            }
            catch (Exception ex)
            {
                _log.Error("Unable to save the license store.", ex);
                return false;
            }
            finally
            {
                ResumeWatching();
            }

            Notify();
            return true;
        }

        public virtual void SelfDestruct()
        {
            var path = GetFilePath(false);
            if (File.Exists(path))
                File.Delete(path);
            Initialize();
        }

        public void RequestChangeNotification(EventHandler<EventArgs> listener)
        {
            lock (_listeners)
                _listeners.Add(listener);
        }

        public void HaltChangeNotification(EventHandler<EventArgs> listener)
        {
            lock (_listeners)
                _listeners.Remove(listener);
        }

        public void Notify()
        {
            EventHandler<EventArgs>[] listeners;
            lock (_listeners)
                listeners = _listeners.ToArray();
            foreach (var listener in listeners)
                listener(this, EventArgs.Empty);
        }

        /// <summary>
        /// Encrypts (doEncode) or decrypts the stored bytes.
        /// </summary>
        protected virtual byte[] Obfuscate(byte[] bytes, bool doEncode)
        {
            var protector = LicenseDataProtectorFactory.Create();
            return doEncode ? protector.Protect(bytes) : protector.Unprotect(bytes);
        }

        protected virtual bool SaveBytes(byte[] content)
        {
            File.WriteAllBytes(GetFilePath(true), content);
            return true;
        }

        protected virtual bool LoadBytes(out byte[] content)
        {
            content = File.ReadAllBytes(GetFilePath(false));
            return true;
        }

        protected virtual bool Exists() => File.Exists(GetFilePath(false));

        protected virtual bool ResetPermissions() => true;

        protected virtual void StartWatching()
        {
            if (_watcher != null)
                return;
            try
            {
                var path = GetFilePath(false);
                var folder = Path.GetDirectoryName(path);
                if (!Directory.Exists(folder))
                    return;
                _watcher = new FileSystemWatcher(folder, Path.GetFileName(path));
                _watcher.Changed += (s, e) => { if (!_watchingPaused) Notify(); };
                _watcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                _log.Warn("Unable to watch the license store file.", ex);
            }
        }

        protected virtual void PauseWatching() => _watchingPaused = true;

        protected virtual void ResumeWatching() => _watchingPaused = false;

        public void Dispose()
        {
            _watcher?.Dispose();
            _watcher = null;
            ContainerRoot?.Dispose();
        }
    }
}
