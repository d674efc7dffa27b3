/*
 * Answers whether an entity with the given name exists.
 */
namespace ValteMex.Orion.Core.Common.EntityManager;

public interface IEntityManager
{
	bool IsThereEntity(string entityName);
}
