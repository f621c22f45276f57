namespace PELDEBEX.ServerCluster.Database {
	using System;

	/// <summary>
	/// A user's phone extension.
	/// </summary>
	public class UserExtension {
		public Guid Id { get; set; }
		public Guid UserId { get; set; }
		public String Extension { get; set; }
		public Boolean IsRemoved { get; set; }
	}
}
