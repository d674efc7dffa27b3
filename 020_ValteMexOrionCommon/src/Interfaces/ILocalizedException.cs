namespace ValteMex.Orion.Common
{
    /// <summary>
    /// An exception that carries texts for the user besides its Message (see SWException).
    /// </summary>
    public interface ILocalizedException
    {
        string LocalizedMessage { get; }

        string UserMessage { get; }

        string LoggingMessage { get; }

        string KbArticle { get; }

        string HelpfulHints { get; }
    }
}
