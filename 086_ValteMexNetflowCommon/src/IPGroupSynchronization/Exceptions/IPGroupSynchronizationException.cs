/*
 * Defines two exception types for IP group synchronization: one carries the IP group ID that was
 * given, the other the name of a module that is not available. Each offers the usual message and
 * inner-exception constructors, plus overloads that also set its extra value.
 */
using System;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.Exceptions
{
    public class InvalidIPGroupIdException : Exception
    {
        /// <summary>
        /// Stays 0 when a constructor without an ID is used, and can still be set after
        /// construction.
        /// </summary>
        public int GivenIPGroupId { get; set; }

        public InvalidIPGroupIdException()
        {
        }

        public InvalidIPGroupIdException(string message)
            : base(message)
        {
        }

        public InvalidIPGroupIdException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Uses the base parameterless constructor, so the exception keeps the default message and
        /// only the ID is set.
        /// </summary>
        public InvalidIPGroupIdException(int givenIpGroupId)
        {
            this.GivenIPGroupId = givenIpGroupId;
        }

        /// <summary>
        /// Chains to the message-only constructor and then sets the ID.
        /// </summary>
        public InvalidIPGroupIdException(string message, int givenIpGroupId)
            : this(message)
        {
            this.GivenIPGroupId = givenIpGroupId;
        }

        public InvalidIPGroupIdException(string message, Exception inner, int givenIpGroupId)
            : this(message, inner)
        {
            this.GivenIPGroupId = givenIpGroupId;
        }
    }

    public class OrionModuleNotAvailableException : Exception
    {
        /// <summary>
        /// Read-only and set only by the constructors; it is empty rather than null unless a caller
        /// passes null as the module name.
        /// </summary>
        public string ModuleName { get; }

        public OrionModuleNotAvailableException()
        {
            ModuleName = string.Empty;
        }

        public OrionModuleNotAvailableException(string message)
            : base(message)
        {
            ModuleName = string.Empty;
        }

        public OrionModuleNotAvailableException(string message, Exception inner)
            : base(message, inner)
        {
            ModuleName = string.Empty;
        }

        public OrionModuleNotAvailableException(string message, string moduleName)
            : base(message)
        {
            ModuleName = moduleName;
        }

        public OrionModuleNotAvailableException(string message, string moduleName, Exception inner)
            : base(message, inner)
        {
            ModuleName = moduleName;
        }
    }
}
