/*
 * A result type with no members, so deserializing into it keeps nothing.
 */
namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
  public class EmptyResultModel
  {
    public EmptyResultModel() { }
  }
}
