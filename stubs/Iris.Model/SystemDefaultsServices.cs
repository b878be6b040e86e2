// Stand-in for the host application's Iris.Model data library: the system-defaults records of
// Practice.isol2000, stored by record type and key.
using System;
using Npgsql;

namespace Iris.Model
{
    /// <summary>
    /// Reads, upserts and deletes rows of Practice.isol2000, matched on record type (sent as its
    /// integer value) and key, over the one connection that ServicesBase opens; Write and Delete
    /// always use the IWSConfig type and the entity's Key.
    /// </summary>
    public enum SystemDefaultRecordType
    {
        IWSConfig
    }

    public class SystemDefaultsIWSConfigEntity
    {
        public int Key { get; internal set; }
        public bool SyncEnabled { get; set; }
        public DateTime UpdateDate { get; set; }
        public DateTime LastChangeTime { get; set; }
    }

    public class SystemDefaultsServices : ServicesBase
    {
        /// <summary>The stored record of that type and key, or null where there is none.</summary>
        public object Read(SystemDefaultRecordType type, int key)
        {
            using var command = Command("SELECT SyncEnabled, UpdateDate, LastChangeTime FROM Practice.isol2000 WHERE RecordType = @type AND Key = @key");
            AddKey(command, type, key);
            using var reader = command.ExecuteReader();
            if (!reader.Read())
            {
                return null;
            }

            return new SystemDefaultsIWSConfigEntity
            {
                Key = key,
                SyncEnabled = reader.GetBoolean(0),
                UpdateDate = reader.GetDateTime(1),
                LastChangeTime = reader.GetDateTime(2)
            };
        }

        /// <summary>Inserts the record where it is missing and updates it otherwise.</summary>
        public void Write(SystemDefaultsIWSConfigEntity entity)
        {
            using var command = Command(
                "INSERT INTO Practice.isol2000 (RecordType, Key, SyncEnabled, UpdateDate, LastChangeTime) VALUES (@type, @key, @syncEnabled, @updateDate, @lastChangeTime) " +
                "ON CONFLICT (RecordType, Key) DO UPDATE SET SyncEnabled = EXCLUDED.SyncEnabled, UpdateDate = EXCLUDED.UpdateDate, LastChangeTime = EXCLUDED.LastChangeTime");
            AddKey(command, SystemDefaultRecordType.IWSConfig, entity.Key);
            command.Parameters.AddWithValue("syncEnabled", entity.SyncEnabled);
            command.Parameters.AddWithValue("updateDate", entity.UpdateDate);
            command.Parameters.AddWithValue("lastChangeTime", entity.LastChangeTime);
            command.ExecuteNonQuery();
        }

        /// <summary>Deletes the record; true when a row was deleted.</summary>
        public bool Delete(SystemDefaultsIWSConfigEntity entity)
        {
            using var command = Command("DELETE FROM Practice.isol2000 WHERE RecordType = @type AND Key = @key");
            AddKey(command, SystemDefaultRecordType.IWSConfig, entity.Key);
            return command.ExecuteNonQuery() > 0;
        }

        private static void AddKey(NpgsqlCommand command, SystemDefaultRecordType type, int key)
        {
            command.Parameters.AddWithValue("type", (int)type);
            command.Parameters.AddWithValue("key", key);
        }
    }
}
