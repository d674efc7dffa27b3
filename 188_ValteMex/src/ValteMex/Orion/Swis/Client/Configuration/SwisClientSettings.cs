namespace ValteMex.Orion.Swis.Client.Configuration
{
  using System;
  using System.Configuration;

  public enum WcfTransferMode
  {
    Buffered,
    Streamed
  }

  /// <summary>
  /// Settings of the SWIS client: the WCF transfer mode of its connections, from the appSetting
  /// SwisTransferMode (Buffered or Streamed; Buffered when absent).
  /// </summary>
  public class SwisClientSettings
  {
    private static readonly Lazy<SwisClientSettings> instance = new Lazy<SwisClientSettings>(() => new SwisClientSettings());

    private SwisClientSettings()
    {
      WcfTransferMode mode;
      TransferMode = Enum.TryParse(ConfigurationManager.AppSettings["SwisTransferMode"], true, out mode) ? mode : WcfTransferMode.Buffered;
    }

    public static SwisClientSettings Instance => instance.Value;

    public WcfTransferMode TransferMode { get; }
  }
}
