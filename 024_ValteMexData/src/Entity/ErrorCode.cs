namespace ValteMex.Data.Entity
{
    /// <summary>
    /// Schema error codes, separate from the public ValteMex.Data.ErrorCode; members keep fixed
    /// numbers, so new codes go at the end.
    /// </summary>
    internal enum ErrorCode
    {
        AlreadyDefined = 0,
        InvalidName = 1,
        UnexpectedXmlElement = 2,
        NameTooLong = 3,
        MalformedXml = 4,
        InvalidMultiplicity = 5,
        UnknownType = 6,
        UnknownRelation = 7,
        MissingElement = 8,
        MissingAttribute = 9,
        InvalidEntitySpace = 10,
        UnknownProperty = 11,
        InvalidEndCount = 12,
        InvalidKeyRelationshipCount = 13,
        InvalidRelationshipEndCardinality = 14,
        InvalidMapping = 15,
        IgnoredConstruct = 16,
        InvalidBaseTypeName = 17,
        InvalidDefinition = 18,
        InvalidAttributeValue = 19,
        UnknownEvent = 20,
        UnknownMetadata = 21,
        InvalidRelationship = 22,
    }
}
