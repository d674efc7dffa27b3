/*
 * Tells apart the conceptual schema space and the storage schema space.
 */
namespace ValteMex.Data.Entity.SchemaModel {
	public enum EntitySpace:int {
		Conceptual,
		Storage
	}

}
