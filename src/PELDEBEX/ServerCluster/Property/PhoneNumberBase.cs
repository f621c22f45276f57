/*
 * Gives phone-number records the generic EntityDao data access, adding nothing of its own.
 */
namespace PELDEBEX.ServerCluster.Property {
	using PELDEBEX.ServerCluster.Common;
	using PELDEBEX.ServerCluster.Database;
	using PELDEBEX.ServerCluster.Object;

	public class PhoneNumberBase : EntityDao<PhoneNumber> {
	}
}
