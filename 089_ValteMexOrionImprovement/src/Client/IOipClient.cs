/*
 * Describes a client that holds user and session identifiers, accepts the user's opt-in choice,
 * gathers a system description, records named events with their outcome and duration, and uploads
 * files.
 */
using System;

namespace ValteMex.OrionImprovement.Client
{
    public interface IOipClient
    {
        string UserID { get; }
        string SessionID { get; }
        bool CanTransmit { get; }
        void ApplyOptInFromUser(bool isOptedIn);
        void CollectSystemDescription();
        void Event(string type, string name, string message, bool success, TimeSpan duration);
        /// <summary>
        /// Overload that takes the duration in milliseconds; success defaults to true and duration
        /// to zero.
        /// </summary>
        void Event(string type, string name, string message, bool success = true, long durationms = 0);
        void FinishEventsTransmission();
        bool Upload(string file);
    }
}
