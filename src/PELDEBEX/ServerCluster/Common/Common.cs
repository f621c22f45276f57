namespace PELDEBEX.ServerCluster.Common {
	using System;

	/// <summary>
	/// A company or contact that owns properties.
	/// </summary>
	public class Entity {
		public Entity(EntityType entityType, Guid id) {
			EntityType = entityType;
			Id = id;
		}

		public EntityType EntityType { get; }
		public Guid Id { get; }
	}

	/// <summary>
	/// Numbered as the queries count them: P.[EntityType] = 0 for companies, 1 for contacts.
	/// </summary>
	public enum EntityType {
		Company = 0,
		Contact = 1
	}

	/// <summary>
	/// Each name is the name of the property's table.
	/// </summary>
	public enum PropertyType {
		PhoneNumber,
		EmailAddress,
		PostAddress,
		Photo,
		BusinessCard
	}

	/// <summary>
	/// What to do with a picture: business cards say None, Create, Update and Delete, photos say
	/// Keep, Add, Change and Delete for the same values.
	/// </summary>
	public enum ChangeType {
		None = 0,
		Keep = 0,
		Create = 1,
		Add = 1,
		Update = 2,
		Change = 2,
		Delete = 3
	}

	/// <summary>
	/// A kind of client config; the [Description] of each value holds the name of its config type.
	/// </summary>
	public enum ClientConfigType {
	}
}
