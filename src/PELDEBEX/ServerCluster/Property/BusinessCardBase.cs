/*
 * Gives business-card records the generic EntityDao data access, adding nothing of its own.
 */
namespace PELDEBEX.ServerCluster.Property {
	using PELDEBEX.ServerCluster.Database;
	using PELDEBEX.ServerCluster.Object;

	public class BusinessCardBase : EntityDao<BusinessCard> {
	}
}
