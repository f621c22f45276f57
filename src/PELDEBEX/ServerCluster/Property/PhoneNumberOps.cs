using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Database;
using Queries = PELDEBEX.ServerCluster.Property.Queries;

namespace PELDEBEX.ServerCluster.Property {
	/// <summary>
	/// Reads, links and unlinks phone numbers on a contact or company; "delete" only marks the
	/// relation, the phone number row itself is left in place.
	/// </summary>
	public class PhoneNumberOps {

		public static IList<PhoneNumber> ReadAll(Access access, Entity entity)
		{
			Parameters parameters = new Parameters();
			string query = Queries.PhoneNumber.PhoneNumbersFromEntityQuery;

			parameters.Add(Queries.ParameterName.EntityType, entity.EntityType.ToString());
			parameters.Add(Queries.ParameterName.EntityId, entity.Id);
			// 120 is passed through to the loader as a limit for this read; it is not a row count.
			return EntityDao<PhoneNumber>.LoadAll(access, query, parameters, 120);
		}

		public static PhoneNumber ReadDefault(Access access, Entity entity)
		{
			Parameters parameters = new Parameters();
			string query = Queries.PhoneNumber.DefaultPhoneNumberFromEntityQuery;

			parameters.Add(Queries.ParameterName.EntityType, entity.EntityType.ToString());
			parameters.Add(Queries.ParameterName.EntityId, entity.Id);
			return EntityDao<PhoneNumber>.Load(access, query, parameters);
		}

		/// <summary>
		/// Find contacts and companies by phone number.
		/// Those owned by the user are preferred; shared ones are used only when none are owned.
		/// </summary>
		public static IList<Entity> FindCallers(Access access, Guid userId, PhoneNumber phoneNumber)
		{
			List<Entity> callers = new List<Entity>();

			// A null phone number, or one with area code and local number both blank, yields an
			// empty list here, so no caller lookup runs for it.
			IList<Entity> phoneNumberEntities = FindEntitiesByPhoneNumber(access, phoneNumber);
			if (phoneNumberEntities.Count == 0) {
				return phoneNumberEntities;
			}

			// Get a list of all contacts that have the phone number and are owned by the user 
			Parameters parameters = new Parameters();
			parameters.Add(Queries.ParameterName.OwnerId, userId);
			// The candidate ids are split by type because owned and shared checks use separate
			// contact and company queries.
			IList<Guid> contactIds = phoneNumberEntities
				.Where(e => e.EntityType == EntityType.Contact)
				.Select(e => e.Id)
				.ToList();
			// The same candidate ids feed both the owned and the shared query, so the shared list
			// can only narrow these candidates, never add other records.
			IList<Guid> contactResults = EntityDao.LoadAllByIds<Guid>(access, Queries.PhoneNumber.OwnedContactIdsQueryTemplate, contactIds, parameters);

			// If no contact id is found in the owned list then search the shared list 
			// If we find contact id in the owned list then ignore the shared list 
			if (contactResults.Count == 0) {
				IList<Guid> contactResultsShared = EntityDao.LoadAllByIds<Guid>(access, Queries.PhoneNumber.SharedContactIdsQueryTemplate, contactIds, parameters);

				callers.AddRange(contactResultsShared.Select(e => new Entity(EntityType.Contact, e)));
			}
			else {
				callers.AddRange(contactResults.Select(e => new Entity(EntityType.Contact, e)));
			}

			// Get a list of all companies that have the phone number and are owned by the user 
			IList<Guid> companyIds = phoneNumberEntities
				.Where(e => e.EntityType == EntityType.Company)
				.Select(e => e.Id)
				.ToList();
			IList<Guid> companyResults = EntityDao.LoadAllByIds<Guid>(access, Queries.PhoneNumber.OwnedCompanyIdsQueryTemplate, companyIds, parameters);

			// If no company id is found in the owned list then search the shared list 
			// If we find company id in the owned list then ignore the shared list 
			if (companyResults.Count == 0) {
				IList<Guid> companyResultsShared = EntityDao.LoadAllByIds<Guid>(access, Queries.PhoneNumber.SharedCompanyIdsQueryTemplate, companyIds, parameters);

				callers.AddRange(companyResultsShared.Select(e => new Entity(EntityType.Company, e)));
			}
			else {
				callers.AddRange(companyResults.Select(e => new Entity(EntityType.Company, e)));
			}

			return callers;
		}

		internal static IList<Entity> FindEntitiesByPhoneNumber(Access access, PhoneNumber phoneNumber)
		{
			// Blank means area code and local number are both empty or whitespace, whatever the
			// extension, which is not searched; either non-blank part is enough to search.
			if (phoneNumber == null || 
				(string.IsNullOrWhiteSpace(phoneNumber.AreaCode) && 
				string.IsNullOrWhiteSpace(phoneNumber.LocalNumber))) {

				return new List<Entity>();
			}

			Parameters parameters = new Parameters();
			string query = Queries.PhoneNumber.FindEntitiesByPhoneNumberQuery;

			// Null parts become empty strings so the query always gets both parameters; the
			// extension is never sent.
			parameters.Add(Queries.ParameterName.AreaCode, phoneNumber.AreaCode ?? string.Empty);
			parameters.Add(Queries.ParameterName.LocalNumber, phoneNumber.LocalNumber ?? string.Empty);
			return EntityDao.LoadAll<Entity>(access, query, parameters, 120);
		}

		/// <summary>
		/// The phone number gets its id from the insert before the relation is written, since the
		/// relation needs that id; the passed object is updated in place.
		/// </summary>
		public static Guid Insert(Access access, Entity entity, PhoneNumber phoneNumber)
		{
			phoneNumber.Id = EntityDao<PhoneNumber>.Insert(access, phoneNumber);

			PropertyRelationBase.Insert(
				access,
				entity.EntityType,
				entity.Id,
				PropertyType.PhoneNumber,
				phoneNumber.Id);

			return phoneNumber.Id;
		}

		public static void Insert(Access access, Entity entity, IList<PhoneNumber> phoneNumbers)
		{
			foreach (PhoneNumber phoneNumber in phoneNumbers) {
				Insert(access, entity, phoneNumber);
			}
		}

		public static void Update(Access access, Entity entity, IList<PhoneNumber> phoneNumbers)
		{
			// ToDictionary throws if the stored list holds the same id twice.
			IDictionary<Guid, PhoneNumber> existingPhoneNumbers = ReadAll(access, entity).ToDictionary(e => e.Id);

			foreach (PhoneNumber phoneNumber in phoneNumbers) {
				PhoneNumber existingPhoneNumber;

				// An empty id, or an id not linked to this entity, is treated as new and inserted,
				// so stale ids from elsewhere create fresh rows.
				if (phoneNumber.Id != Guid.Empty && existingPhoneNumbers.TryGetValue(phoneNumber.Id, out existingPhoneNumber)) {
					// Unchanged numbers are skipped to avoid needless writes; Equals decides what
					// counts as changed.
					if (!existingPhoneNumber.Equals(phoneNumber)) {
						EntityDao<PhoneNumber>.Update(access, phoneNumber);
					}

					// Removing matched ids leaves only numbers absent from the incoming list,
					// which are unlinked below.
					existingPhoneNumbers.Remove(phoneNumber.Id);
				} else {
					Insert(access, entity, phoneNumber);
				}
			}

			foreach (PhoneNumber phoneNumber in existingPhoneNumbers.Values) {
				Delete(access, entity, phoneNumber.Id);
			}
		}

		public static void Delete(Access access, Entity entity, Guid phoneNumberId)
		{
			PropertyRelationBase.Update(
				access,
				entity.EntityType,
				entity.Id,
				PropertyType.PhoneNumber,
				phoneNumberId,
				true);
		}
	}
}
