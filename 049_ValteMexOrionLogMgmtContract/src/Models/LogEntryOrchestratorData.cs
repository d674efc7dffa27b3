using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Orion.LogMgmt.Contract.Dictionary;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Tags;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    /// <summary>
    /// Carries one log entry through processing: the built-in fields, the custom fields, tags and
    /// secondary sources.
    /// </summary>
    public class LogEntryOrchestratorData : ILogEntryOrchestratorData
    {
        /// <summary>
        /// Splits only at the first dot, so "A.B.C" gives main field "A" and sub field "B.C".
        /// </summary>
        private static readonly Regex JsonPropertyDotNotationRegEx = new Regex(@"^(?<mainField>[^.]+)\.(?<subField>.+)$", RegexOptions.Compiled);
        /// <summary>
        /// Matches only a trailing numeric index, so "Description[2]" gives "Description" and 2,
        /// while "Description[x]" does not match.
        /// </summary>
        private static readonly Regex JsonPropertyIndexAccesorRegEx = new Regex(@"(?<mainField>.+)\[(?<index>\d+)\]$", RegexOptions.Compiled);

        /// <summary>
        /// This is used to indicate what LogSourceTypes need to log forwarding data sent with the message
        /// </summary>
        [SuppressMessage("Security", "CA2104")]
        public static IList<LogSourceType> LogSourceTypesNeedingForwardData { get; set; } = new List<LogSourceType>();

        private string[] rawSourceIpAddresses;
        private readonly Dictionary<string, FieldValue> knownFields;

        private StringDictionary<ILogEntryFieldData> fieldsProperty = new StringDictionary<ILogEntryFieldData>();
        private readonly List<ILogEntryTag> tagsProperty = new List<ILogEntryTag>();
        private readonly HashSet<ILogEntrySecondarySource> secondarySourcesProperty = new HashSet<ILogEntrySecondarySource>();
        private LogSourceType sourceType;

        [Newtonsoft.Json.JsonConstructor]
        public LogEntryOrchestratorData(LogSourceType sourceType)
        {
            // Every known field name is filled in here, so the property getters and SetFieldValue
            // can index knownFields directly without a KeyNotFoundException. A new known field
            // needs an entry here as well as a case in SetFieldValue.
            this.knownFields = new Dictionary<string, FieldValue>(StringComparer.Ordinal)
            {
                { nameof(EngineId), new FieldValue() },
                { nameof(MessageDateTime), new FieldValue() },
                { nameof(IpAddress), new FieldValue() },
                { nameof(Level), new FieldValue() },
                { nameof(SourceType), new FieldValue() },
                { nameof(Message), new FieldValue() },
                { nameof(MessageSourceId), new FieldValue() },
                { nameof(NodeCaption), new FieldValue() },
                { nameof(Vendor), new FieldValue() },
                { nameof(MachineType), new FieldValue() },
                { nameof(RawMessage), new FieldValue() }
            };

            // Goes through the private setter so the text form of the source type is also written
            // into knownFields.
            this.SourceType = sourceType;
        }

        public long Id { get; set; }

        public int PartitionId { get; set; }

        public byte SourceId { get; set; }

        /// <summary>
        ///  This property corresponds to the message timestamp or the host timestamp in case a message does not include a timestamp.
        /// </summary>
        public DateTime? MessageDateTime
        {
            get => (DateTime?)knownFields[nameof(MessageDateTime)];
            set => knownFields[nameof(MessageDateTime)].DateValue = value;
        }

        public string ToDebugString(bool includeFields)
        {
            var sb = new StringBuilder();
            sb.AppendLine("IpAddress: " + IpAddress);
            sb.AppendLine("NodeCaption: " + NodeCaption);
            sb.AppendLine("Level: " + Level);
            sb.AppendLine("Message: " + Message);
            sb.AppendLine($"MessageDateTime: {MessageDateTime}");

            if (includeFields)
            {
                foreach (var fieldDataPair in Fields)
                {
                    sb.AppendLine($"Field {fieldDataPair.Key}: {fieldDataPair.Value}");
                }
            }

            return sb.ToString();
        }

        public string IpAddress
        {
            get => knownFields[nameof(IpAddress)].TextValue;
            set => knownFields[nameof(IpAddress)].TextValue = value;
        }

        public byte[] RawMessage
        {
            get => knownFields[nameof(RawMessage)].ByteArray;
            set => knownFields[nameof(RawMessage)].ByteArray = value;
        }

        /// <summary>
        /// This is the EngineID of the Orion engine being used as MS in the LMT
        /// </summary>
        public int EngineId
        {
            // Goes through double because the value is stored as NumericValue; the int setter
            // widens to double with no loss.
            get => (int) (double) knownFields[nameof(EngineId)];
            set => knownFields[nameof(EngineId)].NumericValue = value;
        }

        /// <summary>
        /// Level is the way messages are categorized in our UI. We have an enumeration of LevelEnum (included in this library) which specifies the supported levels. The text representation is what is stored in the DB.
        /// </summary>
        public string Level
        {
            get => knownFields[nameof(Level)].TextValue;
            set => knownFields[nameof(Level)].TextValue = value;
        }

        /// <summary>
        /// The LogType enum indicates where messages have originated from.
        /// </summary>
        public LogSourceType SourceType
        {
            get => sourceType;
            private set
            {
                sourceType = value;
                // The enum name is stored as text so GetFieldValue("SourceType") returns it like
                // any other known field.
                knownFields[nameof(SourceType)].TextValue = value.ToString();
            }
        }

        public string Message
        {
            get => knownFields[nameof(Message)].TextValue;
            set => knownFields[nameof(Message)].TextValue = value;
        }

        /// <summary>
        /// In LMT Id of the Message source where the log was found.
        /// </summary>
        public int MessageSourceId
        {
            // Same double round trip as EngineId.
            get => (int)(double)knownFields[nameof(MessageSourceId)];
            set => knownFields[nameof(MessageSourceId)].NumericValue = value;
        }

        /// <summary>
        /// This property keeps track of the original ip address of the machine which sent the message.
        /// </summary>
        public string[] RawSourceIpAddresses
        {
            get
            {
                // An array that was set explicitly wins, even when it is empty.
                if (rawSourceIpAddresses != null)
                {
                    return rawSourceIpAddresses;
                }

                var ip = IpAddress;
                // With no IpAddress nothing is cached, so a later IpAddress still shows up here.
                if (string.IsNullOrEmpty(ip))
                {
                    return Array.Empty<string>();
                }

                var ipsArray = new[] { ip };
                // The first non-empty IpAddress read is cached, and later changes to IpAddress are
                // no longer seen here.
                rawSourceIpAddresses = ipsArray;

                return ipsArray;
            }

            set => rawSourceIpAddresses = value;
        }

        /// <summary>
        /// Holds the fields of a Message that don't have specific fields in the Message structure.
        /// This structure was created to enhance the performance to replace the use of an ExpandoObject.
        /// It only implements the IDictionary<string, object> interface without the IDynamicMetaObjectProvider interface
        /// </summary>
        public IDictionary<string, object> Properties { get; set; }

        /// <summary>
        /// The node caption the message was assigned to.
        /// </summary>
        public string NodeCaption
        {
            get => knownFields[nameof(NodeCaption)].TextValue;
            set => knownFields[nameof(NodeCaption)].TextValue = value;
        }

        /// <summary>
        /// Vendor name of the machine that sent the message.
        /// </summary>
        public string Vendor
        {
            get => knownFields[nameof(Vendor)].TextValue;
            set => knownFields[nameof(Vendor)].TextValue = value;
        }

        /// <summary>
        /// MachineType of the Node which sent the message.
        /// </summary>
        public string MachineType
        {
            get => knownFields[nameof(MachineType)].TextValue;
            set => knownFields[nameof(MachineType)].TextValue = value;
        }

        /// <summary>
        /// The node id this messages was assigned to.
        /// </summary>
        public int? NodeId { get; set; }

        public IReadOnlyList<ILogEntryTag> Tags => tagsProperty;

        /// <summary>
        /// A dictionary with additional fields from the log sources.
        /// </summary>
        public IReadOnlyStringDictionary<ILogEntryFieldData> Fields
        {
            get => fieldsProperty;
            // A value that is not a StringDictionary turns into null through the "as" cast.
            private set => fieldsProperty = value as StringDictionary<ILogEntryFieldData>;
        }

        /// <summary>
        /// The order fields should be in the same as they were in a log
        /// message so they can be serialized back to the log message as they were written.
        /// </summary>
        IReadOnlyStringDictionary<ILogEntryFieldValueData> ILogEntryData.Fields => fieldsProperty;

        /// <summary>
        /// Secondary source are optional objects that can be added to a log entry to provide more granular assignments to this log message.
        /// Example: A log message can be assigned a node as a primary source and a volume as a secondary source.
        /// When a log message is assigned a secondary log message then it will only be visible to users / objects that have access to that node and that secondary source
        /// </summary>
        public IReadOnlyCollection<ILogEntrySecondarySource> SecondarySources => secondarySourcesProperty;

        public bool Discarded { get; private set; }

        public void Discard()
        {
            Discarded = true;
        }

        public void AddFieldValues(Dictionary<string, ILogEntryFieldData> fieldValues)
        {
            if (fieldValues == null)
            {
                throw new ArgumentNullException(nameof(fieldValues));
            }

            foreach (var keyValuePair in fieldValues)
            {
                // An existing key is overwritten, so the last value wins.
                fieldsProperty[keyValuePair.Key] = keyValuePair.Value;
            }
        }

        public void AddTags(IList<ILogEntryTag> tags)
        {
            if (tags == null)
            {
                throw new ArgumentNullException(nameof(tags));
            }

            foreach (var tag in tags)
            {
                // Contains uses the tag's equality, so the same tag twice, or a duplicate in the
                // input, is added only once.
                if (!tagsProperty.Contains(tag))
                {
                    tagsProperty.Add(tag);
                }
            }
        }

        public void AddSecondarySources(IEnumerable<ILogEntrySecondarySource> secondarySources)
        {
            if (secondarySources == null)
            {
                throw new ArgumentNullException(nameof(secondarySources));
            }

            foreach (var secondarySource in secondarySources)
            {
                // LogEntrySecondarySource overrides equality comparison so this is checking the secondary source Identity
                secondarySourcesProperty.Add(secondarySource);
            }
        }

        /// <summary>
        /// Lookup order: known fields, then exact custom field names, then dot notation, then index
        /// notation. A custom field whose name itself holds a dot or brackets is found by the exact
        /// lookup before any parsing.
        /// </summary>
        public FieldValue GetFieldValue(string fieldName)
        {
            if (knownFields.TryGetValue(fieldName, out var fieldValue))
            {
                return fieldValue;
            }

            if (fieldsProperty.TryGetValue(fieldName, out var logEntryFieldValueData))
            {
                return logEntryFieldValueData.Value;
            }
            
            var match = JsonPropertyDotNotationRegEx.Match(fieldName);
            if (match.Success)
            {
                //This is the case for a sub field using the DotNotation 
                //For example: AdditionalInfo.ObjectId where AdditionalInfo is the field and ObjectId the subField
                return RetrieveSubFieldByDotNotation(match);
            }

            match = JsonPropertyIndexAccesorRegEx.Match(fieldName);
            if (match.Success)
            {
                //This is the case for a sub field using an Index
                //For example: Description[2] where Description is the field and 2 is the index for the subfield
                return RetrieveSubFieldByAccessorNotation(match);
            }

            //no match return an empty FieldValue
            return new FieldValue();
        }

        /// <summary>
        /// Defaults to DataFormat.Text, so a name with a dot is stored as a plain field and never
        /// as a JSON sub field.
        /// </summary>
        public void SetFieldValue(string fieldName, FieldValue value)
        {
            SetFieldValue(fieldName, value, DataFormat.Text);
        }

        public void SetFieldValue(string fieldName, FieldValue value, DataFormat dataFormat)
        {
            SetFieldValue(fieldName, value, dataFormat, false);
        }

        public void SetFieldValue(string fieldName, FieldValue value, DataFormat dataFormat, bool doNotPersist)
        {
            // Known fields are written through with a cast to their type. An existing custom field
            // keeps its format and only its value changes.
            switch (fieldName)
            {
                case nameof(NodeCaption):
                case nameof(IpAddress):
                case nameof(Level):
                case nameof(Message):
                case nameof(Vendor):
                case nameof(MachineType):
                    knownFields[fieldName].TextValue = (string)value; 
                    break;
                case nameof(MessageDateTime):
                    knownFields[fieldName].DateValue = (DateTime?)value;
                    break;
                case nameof(MessageSourceId):
                case nameof(EngineId):
                    knownFields[fieldName].NumericValue = (double?)value;
                    break;
                case nameof(RawMessage):
                    knownFields[fieldName].ByteArray = value.ByteArray;
                    break;
                case nameof(SourceType):
                    // SourceType can only be set through the constructor.
                    throw new InvalidOperationException($"The field {fieldName} is readonly.");
                default:
                    if (fieldsProperty.TryGetValue(fieldName, out var logEntryFieldValueData))
                    {
                        logEntryFieldValueData.Value = value;
                    }
                    else
                    {
                        //if the field value we are dealing with is a json we need to check if the field name contains a
                        //subfield (eg AdditionalInfo.ObjectId) by calling the UpdateJsonSubFields. If it does, the method will 
                        //split the field name and set or update the sub field value
                        
                        if (dataFormat == DataFormat.JsonObject || dataFormat == DataFormat.JsonArray)
                        {
                            if(UpdateJsonSubFields(fieldName, value))
                            {
                                return;
                            };
                        }
                        
                        // Reached for a JSON format whose name holds no sub field syntax, and for
                        // every other format.
                        fieldsProperty[fieldName] = new LogEntryFieldData(dataFormat, value, doNotPersist);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true when the name was handled as a sub field, so the caller must not also add
        /// it as a plain field.
        /// </summary>
        private bool UpdateJsonSubFields(string fieldName, FieldValue value)
        {
            //check if using dot notation
            var dotNotationMatch = JsonPropertyDotNotationRegEx.Match(fieldName);
            if (dotNotationMatch.Success)
            {
                //if there is a subfield using the dot notation we want to set it accordingly.
                SetOrUpdateSubFieldUsingDotNotation(value, dotNotationMatch);
                return true;
            }
            
            //check if using accessor notation
            var accessorNotationMatch = JsonPropertyIndexAccesorRegEx.Match(fieldName);
            if (accessorNotationMatch.Success)
            {
                UpdateFieldUsingAccessorNotation(fieldName, value, accessorNotationMatch);
                return true;
            }

            return false;
        }

        /// <summary>
        /// For "Description[2]", returns element 2 of the Description field's string array as text.
        /// </summary>
        private FieldValue RetrieveSubFieldByAccessorNotation(Match match)
        {
            var mainField = match.Groups["mainField"].Value;
            var index = match.Groups["index"].Value;

            if (!fieldsProperty.TryGetValue(mainField, out var logEntryFieldValueData))
            {
                //return an empty field value if no field was found
                return new FieldValue();
            }

            string subField;
            try
            {
                // A bad field type, an index out of range, or an index too large for int.Parse all
                // fall through to the catch below.
                subField = logEntryFieldValueData.Value.StringArrayField[int.Parse(index)];
            }
            catch
            {
                //return an empty field value if the field is not a string array or if there is an index out of bound error
                return new FieldValue();
            }

            return new FieldValue(subField, DataType.Text);
        }

        /// <summary>
        /// For "AdditionalInfo.ObjectId", returns the ObjectId entry of the AdditionalInfo field's
        /// key-value map as text.
        /// </summary>
        private FieldValue RetrieveSubFieldByDotNotation(Match match)
        {
            var mainField = match.Groups["mainField"].Value;
            var subField = match.Groups["subField"].Value;

            if (!fieldsProperty.TryGetValue(mainField, out var logEntryFieldValueData))
            {
                //return an empty field value if no field was found
                return new FieldValue();
            }

            if (!logEntryFieldValueData.Value.KeyValueField.TryGetValue(subField, out var value))
            {
                //return an empty field value if no value was found
                return new FieldValue();
            }

            return new FieldValue(value, DataType.Text);
        }

        /// <summary>
        /// Only replaces an existing element; the array is never grown or created.
        /// </summary>
        private void UpdateFieldUsingAccessorNotation(string fieldName, FieldValue value, Match accessorNotationMatch)
        {
            var mainField = accessorNotationMatch.Groups["mainField"].Value;
            // int.Parse can throw OverflowException for very long digit strings.
            var index = int.Parse(accessorNotationMatch.Groups["index"].Value);

            //throw if the field doesn't exist as we don't want to create one with one item accessible by and index assessor.
            if (!fieldsProperty.ContainsKey(mainField))
            {
                throw new MissingFieldException(
                    $"Attempt to set the non-existant field '{mainField}' with the accessor notation '{fieldName}' ");
            }
            
            //clear any memory cached before setting the new value
            fieldsProperty[mainField].Value.ClearCache();
            // ClearCache runs before the write so that no cached form of the old value is served
            // afterwards.
            fieldsProperty[mainField].Value.StringArrayField[index] = value.TextValue;
        }

        private void SetOrUpdateSubFieldUsingDotNotation(FieldValue value, Match dotNotationMatch)
        {
            var mainField = dotNotationMatch.Groups["mainField"].Value;
            var subField = dotNotationMatch.Groups["subField"].Value;

            // A missing main field is created as a JSON object holding just this one sub field.
            if (!fieldsProperty.TryGetValue(mainField, out _))
            {
                var keyValue = new Dictionary<string, string>(StringComparer.InvariantCulture) { { subField, value.TextValue } };
                var logEntryFieldValueData = new LogEntryFieldData(DataFormat.JsonObject, new FieldValue(keyValue));
                var fieldData = new Dictionary<string, ILogEntryFieldData>() { { mainField, logEntryFieldValueData } };

                //calling the method AddFieldValues make sense because there wasn't a field before with the matching name so it will be added to the main list of fields (fieldsProperty)
                AddFieldValues(fieldData);
            }
            else
            {
                //clear any memory cached before setting the new value
                fieldsProperty[mainField].Value.ClearCache();
                // The indexer adds the sub field when it is missing and overwrites it when it is
                // present.
                fieldsProperty[mainField].Value.KeyValueField[subField] = value.TextValue;
            }
        }
    }
}
