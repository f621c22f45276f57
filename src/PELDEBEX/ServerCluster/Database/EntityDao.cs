namespace PELDEBEX.ServerCluster.Database {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations.Schema;
	using System.Data.Common;
	using System.Linq;
	using System.Reflection;

	/// <summary>
	/// Loads and stores objects of one type. The table bears the type's name, its key column the
	/// name plus "Id" and holds Id; every other column bears its property's name, or the name its
	/// [Column] gives. A query only has to select the key column: each row is loaded whole by its
	/// key.
	/// </summary>
	public class EntityDao<T> {
		static readonly String Table = typeof(T).Name;
		static readonly String Key = Table + "Id";
		static readonly PropertyInfo Id = typeof(T).GetProperty("Id");
		static readonly PropertyInfo[] Properties = typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite && p != Id).ToArray();

		static String Column(PropertyInfo property) {
			ColumnAttribute column = property.GetCustomAttribute<ColumnAttribute>();
			return column != null ? column.Name : property.Name;
		}

		public static IList<T> LoadAll(Access access, String query, Parameters parameters) {
			return LoadAll(access, query, parameters, Access.DefaultTimeout);
		}

		public static IList<T> LoadAll(Access access, String query, Parameters parameters, Int32 timeout) {
			List<Guid> keys = new List<Guid>();
			using (DbCommand command = access.Command(query, parameters, timeout))
			using (DbDataReader reader = command.ExecuteReader()) {
				while (reader.Read()) {
					keys.Add(reader.GetGuid(reader.GetOrdinal(Key)));
				}
			}
			return keys.Select(key => LoadByKey(access, key, timeout)).ToList();
		}

		public static IList<T> LoadAll(Access access, Int32 timeout) {
			return LoadAll(access, String.Format("SELECT [{0}] FROM [{1}]", Key, Table), new Parameters(), timeout);
		}

		public static T Load(Access access, String query, Parameters parameters) {
			return LoadAll(access, query, parameters).FirstOrDefault();
		}

		static T LoadByKey(Access access, Guid key, Int32 timeout) {
			using (DbCommand command = access.Command(String.Format("SELECT * FROM [{0}] WHERE [{1}] = @id", Table, Key), new Parameters { { "@id", key } }, timeout))
			using (DbDataReader reader = command.ExecuteReader()) {
				reader.Read();
				T item = Activator.CreateInstance<T>();
				Id.SetValue(item, key);
				foreach (PropertyInfo property in Properties) {
					property.SetValue(item, EntityDao.Read(reader, reader.GetOrdinal(Column(property)), property.PropertyType));
				}
				return item;
			}
		}

		/// <summary>
		/// Stores the item under a new id and returns that id; the item's own Id is left as it is.
		/// </summary>
		public static Guid Insert(Access access, T item) {
			Guid id = Guid.NewGuid();
			access.Execute(String.Format("INSERT INTO [{0}] ([{1}]{2}) VALUES (@id{3})", Table, Key,
				String.Concat(Properties.Select(p => ", [" + Column(p) + "]")),
				String.Concat(Properties.Select((p, i) => ", @p" + i))), Values(item, id));
			return id;
		}

		public static void Update(Access access, T item) {
			access.Execute(String.Format("UPDATE [{0}] SET [{1}] = @id{2} WHERE [{1}] = @id", Table, Key,
				String.Concat(Properties.Select((p, i) => ", [" + Column(p) + "] = @p" + i))), Values(item, (Guid)Id.GetValue(item)));
		}

		public static void Delete(Access access, T item) {
			access.Execute(String.Format("DELETE FROM [{0}] WHERE [{1}] = @id", Table, Key), new Parameters { { "@id", Id.GetValue(item) } });
		}

		/// <summary>
		/// The key as @id, and the item's other values as @p0, @p1 and so on, in the order of Properties.
		/// </summary>
		static Parameters Values(T item, Guid id) {
			Parameters parameters = new Parameters { { "@id", id } };
			for (Int32 i = 0; i < Properties.Length; ++i) {
				parameters.Add("@p" + i, Properties[i].GetValue(item));
			}
			return parameters;
		}
	}

	/// <summary>
	/// Loads values of any type: for String and Guid the first column, for Entity its EntityId and
	/// EntityType columns, for an object type as EntityDao does.
	/// </summary>
	public class EntityDao {
		public static T Load<T>(Access access, String query, Parameters parameters) {
			return LoadAll<T>(access, query, parameters).FirstOrDefault();
		}

		public static IList<T> LoadAll<T>(Access access, String query, Parameters parameters) {
			return LoadAll<T>(access, query, parameters, Access.DefaultTimeout);
		}

		public static IList<T> LoadAll<T>(Access access, String query, Parameters parameters, Int32 timeout) {
			if (typeof(T) != typeof(String) && typeof(T) != typeof(Guid) && typeof(T) != typeof(Common.Entity)) {
				return EntityDao<T>.LoadAll(access, query, parameters, timeout);
			}
			List<T> items = new List<T>();
			using (DbCommand command = access.Command(query, parameters, timeout))
			using (DbDataReader reader = command.ExecuteReader()) {
				while (reader.Read()) {
					items.Add(typeof(T) == typeof(Common.Entity)
						? (T)(Object)new Common.Entity(
							(Common.EntityType)Read(reader, reader.GetOrdinal("EntityType"), typeof(Common.EntityType)),
							reader.GetGuid(reader.GetOrdinal("EntityId")))
						: (T)Read(reader, 0, typeof(T)));
				}
			}
			return items;
		}

		/// <summary>
		/// Fills the template's {0} with a condition on P.[EntityId] over the ids, which are passed
		/// as parameters beside the given ones. No ids give an empty list without a query.
		/// </summary>
		public static IList<T> LoadAllByIds<T>(Access access, String template, IList<Guid> ids, Parameters parameters) {
			if (ids.Count == 0) {
				return new List<T>();
			}
			Parameters all = new Parameters();
			foreach (KeyValuePair<String, Object> parameter in parameters) {
				all.Add(parameter.Key, parameter.Value);
			}
			for (Int32 i = 0; i < ids.Count; ++i) {
				all.Add("@id" + i, ids[i]);
			}
			String condition = String.Format("P.[EntityId] IN ({0})", String.Join(", ", ids.Select((id, i) => "@id" + i)));
			return LoadAll<T>(access, String.Format(template, condition), all);
		}

		internal static Object Read(DbDataReader reader, Int32 ordinal, Type type) {
			if (reader.IsDBNull(ordinal)) {
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(Guid)) {
				return reader.GetGuid(ordinal);
			}
			if (type.IsEnum) {
				return Enum.ToObject(type, reader.GetInt64(ordinal));
			}
			return Convert.ChangeType(reader.GetValue(ordinal), type);
		}
	}

	/// <summary>
	/// Links a property row to its entity on the property's own table, where the read queries
	/// look for EntityType, EntityId and Removed. The table bears the property type's name.
	/// </summary>
	public class PropertyRelationBase {
		public static void Insert(Access access, Common.EntityType entityType, Guid entityId, Common.PropertyType propertyType, Guid propertyId) {
			access.Execute(String.Format("UPDATE [{0}] SET [EntityType] = @entityType, [EntityId] = @entityId, [Removed] = 0 WHERE [{0}Id] = @propertyId", propertyType),
				new Parameters { { "@entityType", entityType }, { "@entityId", entityId }, { "@propertyId", propertyId } });
		}

		/// <summary>
		/// Flags the link removed, or not; the row stays.
		/// </summary>
		public static void Update(Access access, Common.EntityType entityType, Guid entityId, Common.PropertyType propertyType, Guid propertyId, Boolean removed) {
			access.Execute(String.Format("UPDATE [{0}] SET [Removed] = @removed WHERE [{0}Id] = @propertyId AND [EntityType] = @entityType AND [EntityId] = @entityId", propertyType),
				new Parameters { { "@removed", removed }, { "@entityType", entityType }, { "@entityId", entityId }, { "@propertyId", propertyId } });
		}
	}
}
