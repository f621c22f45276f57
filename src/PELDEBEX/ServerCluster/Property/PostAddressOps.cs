/*
 * Reads, stores and syncs the postal addresses linked to an entity. Every insert and update path
 * recomputes FullAddress from ToString before writing, so the stored text follows the other
 * fields. The list-level Insert and Update mark the first address as default when none is, and
 * Update reconciles the given list against the stored one: matched ids are rewritten when changed,
 * unknown or empty ids are inserted and linked, and stored addresses missing from the list are
 * unlinked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Database;
using Queries = PELDEBEX.ServerCluster.Property.Queries;

namespace PELDEBEX.ServerCluster.Property {
	public class PostAddressBase : EntityDao<PostAddress> { }
	public class PostAddressOps {

		public static IList<PostAddress> ReadAll(Access access, Entity entity)
		{
			Parameters parameters = new Parameters();
			string query = Queries.PostAddress.PostAddressesFromEntityQuery;

			parameters.Add(Queries.ParameterName.EntityType, entity.EntityType.ToString());
			parameters.Add(Queries.ParameterName.EntityId, entity.Id);
			return EntityDao<PostAddress>.LoadAll(access, query, parameters, 120);
		}

		public static PostAddress ReadDefault(Access access, Entity entity)
		{
			Parameters parameters = new Parameters();
			string query = Queries.PostAddress.DefaultPostAddressFromEntityQuery;

			parameters.Add(Queries.ParameterName.EntityType, entity.EntityType.ToString());
			parameters.Add(Queries.ParameterName.EntityId, entity.Id);
			return EntityDao<PostAddress>.Load(access, query, parameters);
		}

		public static Guid Insert(Access access, Entity entity, PostAddress postAddress)
		{
			postAddress.FullAddress = postAddress.ToString();
			// The two-argument overload only inserts the row; the id it returns is then linked to
			// the entity.
			postAddress.Id = Insert(access, postAddress);

			PropertyRelationBase.Insert(
				access,
				entity.EntityType,
				entity.Id,
				PropertyType.PostAddress,
				postAddress.Id);

			return postAddress.Id;
		}

		public static Guid Insert(Access access, PostAddress postAddress)
		{
			postAddress.FullAddress = postAddress.ToString();
			return EntityDao<PostAddress>.Insert(access, postAddress);
		}

		public static void Insert(Access access, Entity entity, IList<PostAddress> postAddresses)
		{
			// A null list does nothing here, while Update reads Count and throws on null.
			if (postAddresses != null) {
				if (postAddresses.Count > 0) {
					// With no default marked, the first address becomes default, changing the
					// caller's object; for [A, B] with neither default, A becomes default. If
					// several are marked, all stay marked.
					if (!postAddresses.Any(pa => pa.IsDefault)) {
						postAddresses[0].IsDefault = true;
					}
				}

				foreach (PostAddress postAddress in postAddresses) {
					Insert(access, entity, postAddress);
				}
			}
		}

		public static void Update(Access access, Entity entity, IList<PostAddress> postAddresses)
		{
			if (postAddresses.Count > 0) {
				if (!postAddresses.Any(p => p.IsDefault)) {
					postAddresses[0].IsDefault = true;
				}
			}

			IDictionary<Guid, PostAddress> existingPostAddresses = ReadAll(access, entity).ToDictionary(e => e.Id);

			foreach (PostAddress postAddress in postAddresses) {
				PostAddress existingPostAddress;

				// An id not among this entity's stored addresses is treated as new and inserted,
				// which replaces its Id.
				if (postAddress.Id != Guid.Empty && existingPostAddresses.TryGetValue(postAddress.Id, out existingPostAddress)) {
					// Unchanged addresses cause no write.
					if (!existingPostAddress.Equals(postAddress)) {
						Update(access, postAddress);
					}

					// Removing matches leaves only stored addresses absent from the input; for
					// stored {1, 2} and input {1, new}, new is inserted and 2 is unlinked.
					existingPostAddresses.Remove(postAddress.Id);
				} else {
					Insert(access, entity, postAddress);
				}
			}

			foreach (PostAddress postAddress in existingPostAddresses.Values) {
				Delete(access, entity, postAddress.Id);
			}
		}

		public static void Delete(Access access, Entity entity, Guid postAddressId)
		{
			// Only the relation is updated; the address row remains.
			PropertyRelationBase.Update(
				access,
				entity.EntityType,
				entity.Id,
				PropertyType.PostAddress,
				postAddressId,
				true);
		}

		public static void Update(Access access, PostAddress postAddress)
		{
			postAddress.FullAddress = postAddress.ToString();
			EntityDao<PostAddress>.Update(access, postAddress);
		}
	}
}
