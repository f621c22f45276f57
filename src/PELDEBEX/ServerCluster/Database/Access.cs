namespace PELDEBEX.ServerCluster.Database {
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Data.Common;

	/// <summary>
	/// An open connection to the database; disposing it closes the connection.
	/// </summary>
	public class Access : IDisposable {
		public Access(DbConnection connection) {
			if (connection == null) throw new ArgumentNullException("connection");
			Connection = connection;
		}

		public DbConnection Connection { get; }

		/// <summary>
		/// The command timeout, in seconds, of the calls that name none.
		/// </summary>
		internal const Int32 DefaultTimeout = 30;

		/// <summary>
		/// Opens the configured connection string of that name through the provider it names.
		/// </summary>
		public static Access NewAccess(String name) {
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
			if (settings == null) throw new ArgumentException(String.Format("No connection string named {0}.", name), "name");
			DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
			connection.ConnectionString = settings.ConnectionString;
			connection.Open();
			return new Access(connection);
		}

		internal DbCommand Command(String query, Parameters parameters, Int32 timeout) {
			DbCommand command = Connection.CreateCommand();
			command.CommandText = query;
			command.CommandTimeout = timeout;
			foreach (KeyValuePair<String, Object> parameter in parameters) {
				DbParameter dbParameter = command.CreateParameter();
				dbParameter.ParameterName = parameter.Key;
				dbParameter.Value = parameter.Value == null ? DBNull.Value : parameter.Value is Enum ? Convert.ToInt32(parameter.Value) : parameter.Value;
				command.Parameters.Add(dbParameter);
			}
			return command;
		}

		internal Int32 Execute(String query, Parameters parameters) {
			using (DbCommand command = Command(query, parameters, DefaultTimeout)) {
				return command.ExecuteNonQuery();
			}
		}

		public void Dispose() {
			Connection.Dispose();
		}
	}

	/// <summary>
	/// Named values for a query; each name is spelled as the query reads it.
	/// </summary>
	public class Parameters : Dictionary<String, Object> {
	}
}
