/*
 * Packs a map's export details into a pipe-delimited string and parses that string back. The
 * format is "<name>.ntmmap|<id>|<IsNew>|<UTC date>", with the date written with invariant culture.
 * Example: MapName "Core|A", NAMapId "42", IsNew true gives "Core_A.ntmmap|42|True|<date>", since
 * pipes in names become underscores to keep the fields aligned.
 */
using System;
using System.Globalization;

namespace ValteMex.NTM.NAIntegrationLogic.SWISIntegration;

public class NTMMapExportDetails
{
  public string MapName;
  public string NAMapId;
  public bool IsNew;
  public DateTime NACreationDate;

  /// <summary>
  /// A new export is marked new and stamped with the current local time.
  /// </summary>
  public NTMMapExportDetails()
  {
    IsNew = true;
    NACreationDate = DateTime.Now;
  }

  public NTMMapExportDetails(string fileNameUnparsed)
  {
    if (string.IsNullOrEmpty(fileNameUnparsed))
      throw new ArgumentNullException(nameof (fileNameUnparsed));
    // Any parse failure, such as fewer than four fields, is reported as InvalidCastException.
    if (!ParseDetailsString(fileNameUnparsed))
      throw new InvalidCastException(string.Format("String with the export details has invalid format. Unparsed string: {0}", fileNameUnparsed));
  }

  public string MergeDetailsString()
  {
    return string.Format("{0}{1}|{2}|{3}|{4}", ValidateCustomText(MapName), Helpers.TransferHelper.ProxyFileExtesion, NAMapId, IsNew, NACreationDate.ToUniversalTime().ToString(DateTimeFormatInfo.InvariantInfo));
  }

  private bool ParseDetailsString(string fileNameUnparsed)
  {
    try
    {
      string[] strArray = fileNameUnparsed.Split(new string[1]
      {
        "|"
      }, StringSplitOptions.None);
      MapName = strArray[0].Replace(NTM.NAIntegrationLogic.Helpers.TransferHelper.ProxyFileExtesion, string.Empty);
      NAMapId = strArray[1];
      // An unparseable flag leaves IsNew false, because TryParse sets its out value on failure.
      bool.TryParse(strArray[2], out IsNew);
      // The stored UTC date is converted back to local time, and an unreadable date falls back to
      // the current time.
      if (DateTime.TryParse(strArray[3], DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out NACreationDate))
        NACreationDate = NACreationDate.ToLocalTime();
      else
        NACreationDate = DateTime.Now;
      return true;
    }
    catch (Exception ex)
    {
      return false;
    }
  }

  /// <summary>
  /// A null or empty name throws, so MapName must be set before MergeDetailsString is called.
  /// </summary>
  private string ValidateCustomText(string text)
  {
    if (string.IsNullOrEmpty(text))
      throw new ArgumentNullException(nameof (text));
    return text.Replace("|", "_");
  }
}
