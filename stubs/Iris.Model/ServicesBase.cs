// Stand-in for the host application's Iris.Model data library: every service holds one open
// connection to the local PostgreSQL database named by COMMON_SCHEMA_CONNECTION_STRING.
using System;
using System.Collections.Generic;
using Npgsql;

namespace Iris.Model
{
    public abstract class ServicesBase : IDisposable
    {
        protected readonly NpgsqlConnection Connection;

        protected ServicesBase()
        {
            string connectionString = Environment.GetEnvironmentVariable("COMMON_SCHEMA_CONNECTION_STRING")
                ?? throw new InvalidOperationException("COMMON_SCHEMA_CONNECTION_STRING is not set");
            Connection = new NpgsqlConnection(connectionString);
            Connection.Open();
        }

        protected NpgsqlCommand Command(string sql, NpgsqlTransaction transaction = null)
        {
            return new NpgsqlCommand(sql, Connection, transaction);
        }

        /// <summary>Every row that the query returns, each turned into an object by map.</summary>
        protected List<T> ReadRows<T>(string sql, Func<NpgsqlDataReader, T> map)
        {
            var rows = new List<T>();
            using var command = Command(sql);
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                rows.Add(map(reader));
            }
            return rows;
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }
}
