/*
 * Describes one setting as read from a metadata JSON file. Name and DefaultValue feed the default
 * settings map. The loader fills SourceFileName, which is used in duplicate reports.
 */
namespace ValteMex.Settings
{
    public class SettingMetadata
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public object DefaultValue { get; set; }
        public string Description { get; set; }
        public string SourceFileName { get; set; }
        public string[] ServiceRestartDependencies { get; set; }
        public bool AllowServerOverride { get; set; }
        public bool Deprecated { get; set; }
        public string Prefix { get; set; }
        public bool IsGroupMember { get; set; }
        public string[] Values { get; set; }
        public string Visibility { get; set; }
        public bool AllowedOnWebsite { get; set; }
        /// <summary>
        /// The only flag here that stays true when the JSON omits it.
        /// </summary>
        public bool AllowedOnPoller { get; set; } = true;
    }
}
