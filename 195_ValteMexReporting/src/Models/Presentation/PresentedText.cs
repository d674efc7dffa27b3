namespace ValteMex.Reporting.Models.Presentation
{
    /// <summary>
    /// Text produced by a presenter together with a flag telling whether it is already encoded
    /// </summary>
    public class PresentedText
    {
        /// <summary>
        /// Combined with IsEncoded, this tells whether the text still has to be encoded before
        /// output.
        /// </summary>
        public string Text { get; set; }

        public bool IsEncoded { get; set; }
    }
}
