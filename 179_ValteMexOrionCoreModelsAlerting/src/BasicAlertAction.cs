/*
 * Carries one alert action's settings as plain settable properties with no validation. AlertID and
 * SortOrder are nullable, so an action can exist without either value, while ActionID defaults to
 * 0.
 */
namespace ValteMex.Orion.Core.Models.Alerting
{
    public class BasicAlertAction
    {
        public int ActionID { get; set; }

        public int? AlertID { get; set; }

        public int? SortOrder { get; set; }

        public string ActionType { get; set; }

        public string Title { get; set; }

        public string Target { get; set; }

        public string FromAddress { get; set; }

        public string TriggerMessage { get; set; }

        public string ResetMessage { get; set; }

        public string Extra1 { get; set; }

        public string Extra2 { get; set; }

        public string Extra3 { get; set; }

        public string Extra4 { get; set; }
    }
}
