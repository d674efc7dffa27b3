/*
 * Immutable value that pairs an IP group ID with the direction in which an application condition
 * applies to that group.
 */
namespace ValteMex.Netflow.Contracts.Applications
{
    /// <summary>
    /// The default value has group ID 0 and direction None.
    /// </summary>
    public struct ApplicationGroup
    {
        private readonly int _groupID;
        private readonly ApplicationProperties.ConditionDirection _direction;

        public ApplicationGroup(int groupID, ApplicationProperties.ConditionDirection direction)
        {
            _groupID = groupID;
            _direction = direction;
        }

        public int GroupID
        { get { return _groupID; } }

        public ApplicationProperties.ConditionDirection Direction
        { get { return _direction; } }
    }
}
