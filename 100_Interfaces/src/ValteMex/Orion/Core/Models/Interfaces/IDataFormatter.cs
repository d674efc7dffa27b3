using System.Collections.Generic;

namespace ValteMex.Orion.Core.Models.Interfaces
{
  /// <summary> Contract for additional macro function </summary>
  public interface IDataFormatter
  {
    /// <summary> ID of macro function </summary>
    string ID { get; }

    /// <summary> Displayed name of macro function </summary>
    string DisplayName { get; }

    /// <summary>
    /// Collection of supported data types, which macro's macro-source function alert assembles
    /// </summary>
    string[] SupportedTypes { get; }

    /// <summary> Evaluate the macro to specified value </summary>
    /// <param name="dataType">original data type</param>
    /// <param name="value">original value</param>
    /// <returns>Final evaluated value</returns>
    string Evaluate(string dataType, string value);
  }

  /// <summary> Interface for formatting extensions </summary>
  public interface IDataFormatterProvider
  {
    /// <summary>Should provide the collection of available IDataFormatters </summary>
    IEnumerable<IDataFormatter> GetDataFormatters();
  }
}
