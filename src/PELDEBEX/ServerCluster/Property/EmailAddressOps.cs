/*
 * Queries and maintains the email addresses linked to entities through property relations, and
 * resolves entities back from an address string. Reads bind the entity's type name and id, or a
 * user or project id, as query parameters. Paired lookups run the same query, with Load returning
 * a single entity and LoadAll returning every match. Insert stores an address and then links it.
 * Delete only changes the link through PropertyRelationBase. The list form of Update reconciles
 * the linked set against the given list by updating, inserting and unlinking.
 */
namespace PELDEBEX.ServerCluster.Property {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using PELDEBEX.ServerCluster.Common;
	using PELDEBEX.ServerCluster.Database;
	using PELDEBEX.ServerCluster.Object;

	public class EmailAddressOps {
		public static IList<EmailAddress> ReadAll(Access access, Entity entity) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.EmailAddressesFromEntityQuery;
			parameters.Add("@EntityType", entity.EntityType.ToString());
			parameters.Add("@entityId", entity.Id);
			return EmailAddressBase.LoadAll(access, query, parameters);
		}

		public static EmailAddress ReadDefault(Access access, Entity entity) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.DefaultEmailAddressFromEntityQuery;
			parameters.Add("@EntityType", entity.EntityType.ToString());
			parameters.Add("@entityId", entity.Id);
			return EmailAddressBase.Load(access, query, parameters);
		}

		public static EmailAddress ReadUserDefaultEmailAddress(Access access, Guid userId) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.DefaultEmailAddressFromUserIdQuery;
			parameters.Add("@userId", userId);
			return EmailAddressBase.Load(access, query, parameters);
		}


		/// <summary>
		/// Entities without a default address are skipped, so the result can be shorter than the
		/// input and its positions need not match. Each entry carries its own entity to keep the
		/// pairing. For example, three entities of which the second has no default give two
		/// entries, for the first and the third.
		/// </summary>
		public static IList<EmailAddressLong> ReadDefault(Access access, Entity[] entities) {
			List<EmailAddressLong> emailAddressLongs = new List<EmailAddressLong>();
			for (Int32 i = 0; i < entities.Length; ++i) {
				EmailAddress emailAddress = ReadDefault(access, entities[i]);
				if (emailAddress != null) {
					emailAddressLongs.Add(new EmailAddressLong(emailAddress, entities[i]));
				}
			}
			return emailAddressLongs;
		}

		public static IList<String> FindAllEmailAddresses(Access access, Guid userId) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.FindAllEmailAddressQuery;
			parameters.Add("@UserId", userId);
			// The query yields bare address strings, not EmailAddress rows, so it goes through the
			// non-generic EntityDao with String as the element type.
			return EntityDao.LoadAll<String>(access, query, parameters);
		}

		/// <summary>
		/// Runs the same query as LoadAllEntitiesByEmailAddress but keeps a single entity where
		/// several may match.
		/// </summary>
		public static Entity FindSenderFromEmailAddress(Access access, Guid userId, String emailAddress) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.FindEntityFromEmailAddressQuery;
			parameters.Add("@UserId", userId);
			parameters.Add("@EmailAddress", emailAddress);
			return EntityDao.Load<Entity>(access, query, parameters);
		}

		public static IList<Entity> LoadAllEntitiesByEmailAddress(Access access, Guid userId, String emailAddress) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.FindEntityFromEmailAddressQuery;
			parameters.Add("@UserId", userId);
			parameters.Add("@EmailAddress", emailAddress);
			return EntityDao.LoadAll<Entity>(access, query, parameters);
		}

		/// <summary>
		/// The shared variant of the sender lookup, paired with LoadAllSharedEntitiesByEmailAddress
		/// in the same way.
		/// </summary>
		public static Entity FindSharedSenderFromEmailAddress(Access access, Guid userId, String emailAddress) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.FindSharedEntityFromEmailAddressQuery;
			parameters.Add("@UserId", userId);
			parameters.Add("@EmailAddress", emailAddress);
			return EntityDao.Load<Entity>(access, query, parameters);
		}

		public static IList<Entity> LoadAllSharedEntitiesByEmailAddress(Access access, Guid userId, String emailAddress) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.FindSharedEntityFromEmailAddressQuery;
			parameters.Add("@UserId", userId);
			parameters.Add("@EmailAddress", emailAddress);
			return EntityDao.LoadAll<Entity>(access, query, parameters);
		}

		public static Guid Insert(Access access, Entity entity, EmailAddress emailAddress) {
			// The id from the insert is stored on the address before linking, so the relation and
			// the returned value use the same id.
			emailAddress.Id = EmailAddressBase.Insert(access, emailAddress);
			PropertyRelationBase.Insert(access, entity.EntityType, entity.Id, PropertyType.EmailAddress, emailAddress.Id);
			return emailAddress.Id;
		}
		public static void Insert(Access access, Entity entity, IList<EmailAddress> emailAddresses) {
			foreach (EmailAddress email in emailAddresses) {
				Insert(access, entity, email);
			}
		}

		/// <summary>
		/// Replaces the address by unlinking its current id and then inserting it. Insert
		/// overwrites emailAddress.Id with the id that EmailAddressBase.Insert returns and links
		/// that id, so the address is not edited in place.
		/// </summary>
		public static void Update(Access access, Entity entity, EmailAddress emailAddress) {
			Delete(access, entity, emailAddress.Id);
			Insert(access, entity, emailAddress);
		}
		public static void Update(Access access, Entity entity, IList<EmailAddress> emailAddresses) {
			// Linked addresses are keyed by id, and ToDictionary throws if ReadAll returns the
			// same id twice.
			IDictionary<Guid, EmailAddress> currentEmailAddresses = ReadAll(access, entity).ToDictionary(e => e.Id);
			foreach (EmailAddress emailAddress in emailAddresses) {
				// An empty id, or an id not currently linked to this entity, is treated as new and
				// inserted. For example, with {A, B} linked and {A edited, C new} given, A is
				// updated, C is inserted, and B is left over and unlinked below.
				if (emailAddress.Id != Guid.Empty && currentEmailAddresses.TryGetValue(emailAddress.Id, out EmailAddress currentEmailAddress)) {
					// Unchanged addresses, as judged by EmailAddress.Equals, cause no write.
					if (!currentEmailAddress.Equals(emailAddress)) {
						EmailAddressBase.Update(access, emailAddress);
					}
					// Removing each matched id leaves only the addresses missing from the input,
					// which the loop below unlinks.
					currentEmailAddresses.Remove(emailAddress.Id);
				} else {
					Insert(access, entity, emailAddress);
				}
			}
			foreach (EmailAddress emailAddress in currentEmailAddresses.Values) {
				Delete(access, entity, emailAddress.Id);
			}
		}

		public static void Delete(Access access, Entity entity, Guid emailAddressId) {
			PropertyRelationBase.Update(access, entity.EntityType, entity.Id, PropertyType.EmailAddress, emailAddressId, true);
		}
		
		public static Entity GetProjectMemberFromEmailAddress(Access access, Guid projectId, String emailAddress) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.GetProjectMemberFromEmailAddress;
			parameters.Add("@ProjectId", projectId);
			parameters.Add("@EmailAddress", emailAddress);
			return EntityDao.Load<Entity>(access, query, parameters);
		}

		public static Entity LoadFirstContactByEmailAddress(Access access, Guid userId, String emailAddress) {
			Parameters parameters = new Parameters();
			String query = Queries.EmailAddress.FindAllContactsFromEmailAddressQuery;
			parameters.Add("@UserId", userId);
			parameters.Add("@EmailAddress", emailAddress);
			Entity entity = EntityDao.Load<Entity>(access, query, parameters);
			// The shared-contacts query runs with the same parameters only when no contact of the
			// user's own matched, so an own contact always wins.
			if (entity == null) {
				query = Queries.EmailAddress.FindAllSharedContactsFromEmailAddressQuery;
				entity = EntityDao.Load<Entity>(access, query, parameters);
			}
			return entity;
		}
	}
}
