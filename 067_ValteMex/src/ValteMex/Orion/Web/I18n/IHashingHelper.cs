/*
 * Maps an input string to a token; ResourceLoader looks translations up by it.
 */
namespace ValteMex.Orion.Web.I18n
{
  public interface IHashingHelper
  {
    string GetToken(string input);
  }
}
