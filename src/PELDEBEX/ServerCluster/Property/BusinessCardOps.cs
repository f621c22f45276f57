/*
 * Reads, inserts, updates and unlinks the business cards attached to an entity. Each loaded card
 * is wrapped in a BusinessCardLong with no picture change and an empty picture buffer. Insert
 * stores the card first and then links it to the entity through PropertyRelationBase. Update picks
 * an action for each card from its PictureChangeType. Delete never removes the card row: it only
 * calls PropertyRelationBase.Update on the link with a true flag.
 */
namespace PELDEBEX.ServerCluster.Property {
	using System;
	using System.Collections.Generic;
	using PELDEBEX.ServerCluster.Common;
	using PELDEBEX.ServerCluster.Database;
	using PELDEBEX.ServerCluster.Object;
	using PELDEBEX.Utils.Common;

	public class BusinessCardOps {
		public static IList<BusinessCardLong> ReadAll(Access access, Entity entity) {
			Parameters parameters = new Parameters();
			String query = Queries.BusinessCard.BusinessCardsFromEntityQuery;
			parameters.Add("@EntityType", entity.EntityType.ToString());
			parameters.Add("@entityId", entity.Id);

			IList<BusinessCard> businessCards = BusinessCardBase.LoadAll(access, query, parameters);
			// The result has one wrapper per loaded card, in load order, so an entity without
			// cards yields an empty list rather than null.
			List<BusinessCardLong> businessCardLongs = new List<BusinessCardLong>();
			for (Int32 i = 0; i < businessCards.Count; ++i) {
				BusinessCardLong businessCardLong = new BusinessCardLong {
					BusinessCard = businessCards[i],
					PictureChangeType = ChangeType.None,
					PictureStream = new Byte[0]
				};
				businessCardLongs.Add(businessCardLong);
			}
			return businessCardLongs;
		}

		public static Guid Insert(Access access, Entity entity, BusinessCardLong businessCard) {
			// The id returned by the insert is written back onto the card before the relation is
			// created, because the relation row and the caller both need it.
			businessCard.BusinessCard.Id = BusinessCardBase.Insert(access, businessCard.BusinessCard);

			PropertyRelationBase.Insert(access, entity.EntityType, entity.Id, PropertyType.BusinessCard, businessCard.BusinessCard.Id);
			return businessCard.BusinessCard.Id;
		}
		public static void Insert(Access access, Entity entity, IList<BusinessCardLong> businessCards) {
			foreach (BusinessCardLong businessCard in businessCards) {
				Insert(access, entity, businessCard);
			}
		}

		public static void Update(Access access, Entity entity, IList<BusinessCardLong> businessCard) {
			foreach (BusinessCardLong businessCardLong in businessCard) {
				// Only the picture change type selects the action, so a card marked None is
				// skipped even if its other fields were edited; Create links a new card and Delete
				// unlinks by the card's existing id.
				if (businessCardLong.PictureChangeType == ChangeType.Create) {
					Insert(access, entity, businessCardLong);
				} else if (businessCardLong.PictureChangeType == ChangeType.Update) {
					BusinessCardBase.Update(access, businessCardLong.BusinessCard);
				} else if (businessCardLong.PictureChangeType == ChangeType.Delete) {
					Delete(access, entity, businessCardLong.BusinessCard.Id);
				}
			}
		}

		public static void Delete(Access access, Entity entity, Guid businessCardId) {
			PropertyRelationBase.Update(access, entity.EntityType, entity.Id, PropertyType.BusinessCard, businessCardId, true);
		}
	}
}
