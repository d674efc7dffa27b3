namespace ValteMex.Diagnostics.ViewModel
{
    /// <summary>
    /// A log-age choice: the number of days and its caption.
    /// </summary>
    internal class ComboBoxDaysItem
    {
        public ComboBoxDaysItem(int days, string value)
        {
            Days = days;
            Value = value;
        }

        public int Days { get; }

        public string Value { get; }

        public override string ToString()
        {
            return Value;
        }
    }
}
