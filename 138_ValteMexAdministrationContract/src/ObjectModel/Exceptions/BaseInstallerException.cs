/*
 * Base for installer errors that carry four user-facing texts: a message, a description, a
 * resolution and a knowledge-base link. The texts survive binary serialization through the
 * GetObjectData and serialization-constructor pair, which must write and read the same keys. They
 * also survive Json.NET serialization, which in opt-in mode writes only the [JsonProperty]
 * members. Translate rewrites the texts in place through an ITranslator and returns the same
 * instance.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class BaseInstallerException : Exception
    {
        protected string message;

        /// <summary>
        /// Key for the message; plain "Message" would clash with the entry Exception.GetObjectData
        /// already writes, and AddValue throws on a duplicate name.
        /// </summary>
        private const string InstallerMessage = "InstallerMessage";

        protected BaseInstallerException(string message, string description, string resolution, string kbArticleLink)
        {
            // Exception's own constructor gets no message here, so Message is served from this
            // field instead.
            this.message = message;
            Description = description;
            Resolution = resolution;
            KbArticleLink = kbArticleLink;
        }

        protected BaseInstallerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            message = info.GetString(InstallerMessage);
            Description = info.GetString(nameof(Description));
            Resolution = info.GetString(nameof(Resolution));
            KbArticleLink = info.GetString(nameof(KbArticleLink));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(InstallerMessage, message);
            info.AddValue(nameof(Description), Description);
            info.AddValue(nameof(Resolution), Resolution);
            info.AddValue(nameof(KbArticleLink), KbArticleLink);
        }

        [JsonProperty]
        public override string Message => message;

        [JsonProperty]
        public string Description { get; set; }

        [JsonProperty]
        public string Resolution { get; set; }

        [JsonProperty]
        public string KbArticleLink { get; set; }

        public virtual BaseInstallerException Translate(ITranslator translator)
        {
            message = translator.Translate(message);
            Description = translator.Translate(Description);
            Resolution = translator.Translate(Resolution);
            return this;
        }
    }
}
