/*
 * Stores one XML-serialized configuration object for each ClientConfigType value. Each value's
 * description holds a type name. ReadConfig resolves that name to deserialize the stored XML, and
 * GetTypeFromObj matches it against an object's runtime type when writing. WriteConfig loads the
 * row for that value and updates it, or inserts a new row when none exists, so each value keeps at
 * most one row written here.
 */
namespace PELDEBEX.ServerCluster.Property {
	using System;

	using PELDEBEX.ServerCluster.Common;
	using PELDEBEX.ServerCluster.Database;
	using PELDEBEX.ServerCluster.Object;
	using PELDEBEX.Utils.Common;


	public class ClientConfigOps {
		/// <summary>
		/// Every member is static, and the private constructor stops instances from being created.
		/// </summary>
		private ClientConfigOps() {
		}

		public static Object ReadConfig(Access access, ClientConfigType t) {
			// If the description does not resolve to a loadable type, configType is null and is
			// still passed to FromXml.
			Type configType = Type.GetType(t.GetDescription());
			ClientConfig clientConfig = Load(access, t);
			if (clientConfig != null) {
				return XmlDataClass.FromXml(configType, clientConfig.ConfigXml);
			}
			// A missing row gives null rather than a default object, so callers must handle an
			// unconfigured type.
			return null;
		}

		public static void WriteConfig(Access access, Object o) {
			ClientConfigType t = GetTypeFromObj(o);
			String s = XmlDataClass.ToXml(o);
			ClientConfig clientConfig = Load(access, t);
			if (clientConfig != null) {
				// Setting ConfigType again is redundant, because the row was loaded by this same
				// value.
				clientConfig.ConfigType = t;
				clientConfig.ConfigXml = s;
				EntityDao<ClientConfig>.Update(access, clientConfig);
			} else {
				clientConfig = new ClientConfig { ConfigType = t, ConfigXml = s };
				EntityDao<ClientConfig>.Insert(access, clientConfig);
			}
		}

		private static ClientConfig Load(Access access, ClientConfigType type) {
			String query = Queries.ClientConfig.LoadQuery;
			Parameters parameters = new Parameters();
			parameters.Add("@ConfigType", type.ToString());
			return EntityDao<ClientConfig>.Load(access, query, parameters);
		}

		private static ClientConfigType GetTypeFromObj(Object o) {
			foreach (ClientConfigType t in Enum.GetValues(typeof(ClientConfigType))) {
				// Matches the value whose description resolves, as ReadConfig reads it, to the
				// object's own type, so a longer type name sharing the prefix cannot match.
				if (Type.GetType(t.GetDescription()) == o.GetType()) {
					return t;
				}
			}
			// An object whose type matches no enum description cannot be stored, and writing it
			// fails here before any database access.
			throw new ArgumentOutOfRangeException("Object", "Object has no appropriate Type");
		}
	}
}
