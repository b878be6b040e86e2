// Stand-in for the host application's Iris.Model data library: the change-tracked tables of
// schema Practice, whose IsSynced flags the data sync reads and clears.
using System;
using System.Collections.Generic;

namespace Iris.Model
{
    public abstract class ChangeTrackingRecord
    {
        public int Id { get; internal set; }
        public bool IsSynced { get; set; }
        public DateTime LastWriteUtc { get; internal set; }
    }

    public class Isol1005Record : ChangeTrackingRecord { }
    public class Isol1012Record : ChangeTrackingRecord { }
    public class Isol2021Record : ChangeTrackingRecord { }
    public class Isol1444Record : ChangeTrackingRecord { }
    public class Isol1371Record : ChangeTrackingRecord { }
    public class Isol2003Record : ChangeTrackingRecord { }
    public class Isol1008Record : ChangeTrackingRecord { }
    public class Isol1009Record : ChangeTrackingRecord { }
    public class Isol1402Record : ChangeTrackingRecord { }
    public class ClientTaxYearDataRecord : ChangeTrackingRecord { }
    public class Isol2010Record : ChangeTrackingRecord { }
    public class Isol1410Record : ChangeTrackingRecord { }
    public class Isol1202Record : ChangeTrackingRecord { }
    public class Isol1213Record : ChangeTrackingRecord { }
    public class Isol4000Record : ChangeTrackingRecord { }
    public class Isol1426Record : ChangeTrackingRecord { }
    public class Isol1700Record : ChangeTrackingRecord { }
    public class Isol1701Record : ChangeTrackingRecord { }
    public class Isol1702Record : ChangeTrackingRecord { }
    public class Isol1707Record : ChangeTrackingRecord { }
    public class Isol1708Record : ChangeTrackingRecord { }
    public class Isol0502Record : ChangeTrackingRecord { }
    public class Isol1460Record : ChangeTrackingRecord { }

    public class ChangeTrackingServices : ServicesBase
    {
        private readonly List<(string Table, ChangeTrackingRecord Record)> handedOut = new List<(string, ChangeTrackingRecord)>();

        public List<Isol1005Record> QueryIsol1005() => Query<Isol1005Record>("Isol1005");
        public List<Isol1012Record> QueryIsol1012() => Query<Isol1012Record>("Isol1012");
        public List<Isol2021Record> QueryIsol2021() => Query<Isol2021Record>("Isol2021");
        public List<Isol1444Record> QueryIsol1444() => Query<Isol1444Record>("Isol1444");
        public List<Isol1371Record> QueryIsol1371() => Query<Isol1371Record>("Isol1371");
        public List<Isol2003Record> QueryIsol2003() => Query<Isol2003Record>("Isol2003");
        public List<Isol1008Record> QueryIsol1008() => Query<Isol1008Record>("Isol1008");
        public List<Isol1009Record> QueryIsol1009() => Query<Isol1009Record>("Isol1009");
        public List<Isol1402Record> QueryIsol1402() => Query<Isol1402Record>("Isol1402");
        public List<ClientTaxYearDataRecord> QueryClientTaxYearData() => Query<ClientTaxYearDataRecord>("ClientTaxYearData");
        public List<Isol2010Record> QueryIsol2010() => Query<Isol2010Record>("Isol2010");
        public List<Isol1410Record> QueryIsol1410() => Query<Isol1410Record>("Isol1410");
        public List<Isol1202Record> QueryIsol1202() => Query<Isol1202Record>("Isol1202");
        public List<Isol1213Record> QueryIsol1213() => Query<Isol1213Record>("Isol1213");
        public List<Isol4000Record> QueryIsol4000() => Query<Isol4000Record>("Isol4000");
        public List<Isol1426Record> QueryIsol1426() => Query<Isol1426Record>("Isol1426");
        public List<Isol1700Record> QueryIsol1700() => Query<Isol1700Record>("Isol1700");
        public List<Isol1701Record> QueryIsol1701() => Query<Isol1701Record>("Isol1701");
        public List<Isol1702Record> QueryIsol1702() => Query<Isol1702Record>("Isol1702");
        public List<Isol1707Record> QueryIsol1707() => Query<Isol1707Record>("Isol1707");
        public List<Isol1708Record> QueryIsol1708() => Query<Isol1708Record>("Isol1708");
        public List<Isol0502Record> QueryIsol0502() => Query<Isol0502Record>("Isol0502");
        public List<Isol1460Record> QueryIsol1460() => Query<Isol1460Record>("Isol1460");

        /// <summary>Writes back the IsSynced of every record handed out, in one transaction.</summary>
        public void Update()
        {
            using var transaction = Connection.BeginTransaction();
            foreach (var (table, record) in handedOut)
            {
                using var command = Command("UPDATE Practice." + table + " SET IsSynced = @isSynced WHERE Id = @id", transaction);
                command.Parameters.AddWithValue("isSynced", record.IsSynced);
                command.Parameters.AddWithValue("id", record.Id);
                command.ExecuteNonQuery();
            }
            transaction.Commit();
        }

        private List<T> Query<T>(string table) where T : ChangeTrackingRecord, new()
        {
            List<T> records = ReadRows("SELECT Id, IsSynced, LastWriteUtc FROM Practice." + table + " ORDER BY Id", reader => new T
            {
                Id = reader.GetInt32(0),
                IsSynced = reader.GetBoolean(1),
                LastWriteUtc = reader.GetDateTime(2)
            });
            records.ForEach(record => handedOut.Add((table, record)));
            return records;
        }
    }
}
