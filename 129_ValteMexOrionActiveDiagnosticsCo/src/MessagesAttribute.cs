/*
 * Method attribute that resolves resource property names into failure, warning and success message
 * texts at construction time. For each name in each of the three arrays, it looks up a static
 * property of that name on the given resource type, public or not, reads its value and converts it
 * to a string. A null array yields an empty message array, so the resource constructor never
 * leaves a list null.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{

    /// <summary>
    /// Help class describing the localized messages for a plugin
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class MessagesAttribute : Attribute
    {

        public string[] FailureMessages { get; set; }

        public string[] WarningMessages { get; set; }

        public string[] SuccessMessages { get; set; }


        /// <summary>
        /// Leaves all three arrays null; only the resource-based constructor produces non-null
        /// arrays.
        /// </summary>
        internal MessagesAttribute() 
        {

        }

        public MessagesAttribute(Type displayNameResourceType, string[] failureMessagesResources, string[] warningMessagesResources = null, string[] successMessagesResources = null)
        {
            // The output keeps the input's length and order, and a name with no matching static
            // property leaves null at its index; for example, names {"A", "Missing"} give {text of
            // A, null}.
            if (failureMessagesResources != null)
            {
                var failureMessages = new string[failureMessagesResources.Length];

                for (int i = 0; i < failureMessagesResources.Length; i++)
                {
                    // GetValue(null, null) works because the lookup is restricted to static
                    // properties. displayNameResourceType must be non-null whenever any name array
                    // is non-null, or this call throws.
                    var displayNameProperty = displayNameResourceType.
                        GetProperty(failureMessagesResources[i],
                        System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);

                    // Convert.ToString turns a property whose value is null into an empty string,
                    // unlike a missing property, whose slot stays null.
                    if (displayNameProperty != null)
                        failureMessages[i] = Convert.ToString(displayNameProperty.GetValue(null, null));
                }

                FailureMessages = failureMessages;
            }
            else
                FailureMessages = new string[0];

            if (warningMessagesResources != null)
            {
                var warningMessages = new string[warningMessagesResources.Length];

                for (int i = 0; i < warningMessagesResources.Length; i++)
                {
                    var displayNameProperty = displayNameResourceType.
                        GetProperty(warningMessagesResources[i],
                        System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);

                    if (displayNameProperty != null)
                        warningMessages[i] = Convert.ToString(displayNameProperty.GetValue(null, null));
                }

                WarningMessages = warningMessages;
            }
            else
                WarningMessages = new string[0];

            if (successMessagesResources != null)
            {
                var successMessages = new string[successMessagesResources.Length];

                for (int i = 0; i < successMessagesResources.Length; i++)
                {
                    var displayNameProperty = displayNameResourceType.
                        GetProperty(successMessagesResources[i],
                        System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);

                    if (displayNameProperty != null)
                        successMessages[i] = Convert.ToString(displayNameProperty.GetValue(null, null));
                }

                SuccessMessages = successMessages;
            }
            else
                SuccessMessages = new string[0];
        }
    }
}
