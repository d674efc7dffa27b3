using System.Text;
using HashDepot;

namespace ValteMex.Orion.Web.I18n
{
  /// <summary>
  /// The token of a source text is the resource key its translation is stored under:
  /// "i18n_" and the 32-bit MurmurHash3 of the UTF-8 text in upper-case hex.
  /// </summary>
  internal class HashingHelper : IHashingHelper
  {
    public string GetToken(string input)
    {
      return "i18n_" + MurmurHash3.Hash32(Encoding.UTF8.GetBytes(input), 0).ToString("X8");
    }
  }
}
