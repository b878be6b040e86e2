// Stand-in for the host application's Iris.Model data library: the data sync's own tables,
// Practice.itb_SyncStatistic and Practice.itb_SyncFailedChangeset, read in Id order.
using System;
using System.Collections.Generic;

namespace Iris.Model.EntityFramework
{
    public class SyncChangeStoreEntity
    {
        public int Id { get; set; }
    }

    public class SyncStatisticEntity
    {
        public int Id { get; set; }
        public DateTime DateUtc { get; set; }
        public string TableName { get; set; }
        public int ChangesSent { get; set; }
    }

    public class SyncFailedChangesetEntity
    {
        public int Id { get; set; }
        public DateTime DateUtc { get; set; }
        public string TableName { get; set; }
        public int EntityId { get; set; }
        public string ChangeSet { get; set; }
        public string ExceptionText { get; set; }
    }

    public class SyncStatisticServices : ServicesBase
    {
        public List<SyncStatisticEntity> ReadAll()
        {
            return ReadRows("SELECT Id, DateUtc, TableName, ChangesSent FROM Practice.itb_SyncStatistic ORDER BY Id", reader => new SyncStatisticEntity
            {
                Id = reader.GetInt32(0),
                DateUtc = reader.GetDateTime(1),
                TableName = reader.GetString(2),
                ChangesSent = reader.GetInt32(3)
            });
        }
    }

    public class SyncFailedChangesetServices : ServicesBase
    {
        public List<SyncFailedChangesetEntity> ReadAll()
        {
            return ReadRows("SELECT Id, DateUtc, TableName, EntityId, ChangeSet, ExceptionText FROM Practice.itb_SyncFailedChangeset ORDER BY Id", reader => new SyncFailedChangesetEntity
            {
                Id = reader.GetInt32(0),
                DateUtc = reader.GetDateTime(1),
                TableName = reader.GetString(2),
                EntityId = reader.GetInt32(3),
                ChangeSet = reader.GetString(4),
                ExceptionText = reader.GetString(5)
            });
        }
    }
}
