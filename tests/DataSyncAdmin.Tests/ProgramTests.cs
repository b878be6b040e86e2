/*
 * Each test runs the built DataSyncAdmin.dll as a child process, the way a user would, and then
 * checks both its printed output and the database it changed. The constructor empties the config
 * table, the two sync log tables and every tracked table, so each test starts from nothing and
 * adds only the rows it needs. Seeding and checking go through Sql, which opens its own connection
 * using the same connection string that Run passes to the program. Run fails the test on any
 * nonzero exit code, including for rejected input, so the program must report problems in its
 * output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Npgsql;
using Xunit;

// The tests share one database, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataSyncAdmin.Tests
{
    /// <summary>
    /// Runs the built program as a user does, against the PostgreSQL stand-in database that
    /// stubs/setup-db.sh creates, with rows that each test puts in itself.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// The same value is passed to the child process in Run, so the tests and the program
        /// always use the same database.
        /// </summary>
        static readonly string ConnectionString = Environment.GetEnvironmentVariable("COMMON_SCHEMA_CONNECTION_STRING")
            ?? "Host=localhost;Username=datasync;Password=datasync;Database=datasync";

        /// <summary>
        /// Unquoted PostgreSQL identifiers fold to lower case, so the mixed-case ClientTaxYearData
        /// names the same table as a lowercase name would.
        /// </summary>
        static readonly string[] TrackedTables =
        {
            "isol1005", "isol1012", "isol2021", "isol1444", "isol1371", "isol2003", "isol1008", "isol1009",
            "isol1402", "ClientTaxYearData", "isol2010", "isol1410", "isol1202", "isol1213", "isol4000",
            "isol1426", "isol1700", "isol1701", "isol1702", "isol1707", "isol1708", "isol0502", "isol1460"
        };

        /// <summary>
        /// This is the same moment as the "-r" argument "2020-01-01 10:00:00" used in the recovery
        /// test.
        /// </summary>
        static readonly DateTime Date = new DateTime(2020, 1, 1, 10, 0, 0);

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty directory, and
        /// out.csv is written there as a relative path.
        /// </summary>
        readonly string workDir = Directory.CreateTempSubdirectory("DataSyncAdmin.Tests").FullName;

        public ProgramTests()
        {
            // A single TRUNCATE runs before every test, because the constructor runs once for each
            // test.
            Sql("TRUNCATE Practice.isol2000, Practice.itb_SyncStatistic, Practice.itb_SyncFailedChangeset, "
                + string.Join(", ", TrackedTables.Select(t => "Practice." + t)));
        }

        [Fact]
        public void SwitchSync_SetsSyncEnabledOfTheConfigRecord()
        {
            string output = Run("-s", "1");
            Assert.Contains("Update is successful", output);
            // No config row is inserted first, so this shows that "-s" creates the RecordType 0,
            // Key 0 row; casting a missing row's null to bool would throw.
            Assert.True((bool)Sql("SELECT SyncEnabled FROM Practice.isol2000 WHERE RecordType = 0 AND Key = 0"));

            output = Run("-s", "0");
            Assert.Contains("Update is successful", output);
            Assert.False((bool)Sql("SELECT SyncEnabled FROM Practice.isol2000 WHERE RecordType = 0 AND Key = 0"));
        }

        [Fact]
        public void Recover_UnsyncsRecordsWrittenAfterTheDate()
        {
            InsertConfig();
            // Only record 1 is later than the date. Record 2 is exactly at the date and stays
            // synced, so the comparison is strictly after; this gives "1 record/s" for isol1005.
            InsertRecord("isol1005", 1, true, Date.AddMinutes(1));
            InsertRecord("isol1005", 2, true, Date);
            InsertRecord("isol1005", 3, true, Date.AddDays(-1));
            InsertRecord("isol1708", 1, true, Date.AddYears(1));
            // isol1460 is not among the tables that recovery resets.
            InsertRecord("isol1460", 1, true, Date.AddYears(1));

            string output = Run("-r", "2020-01-01 10:00:00");

            Assert.Contains("Updating isol1005Records - 1 record/s", output);
            Assert.Contains("Update is successful", output);
            Assert.Equal("2,3", Sql("SELECT string_agg(Id::text, ',' ORDER BY Id) FROM Practice.isol1005 WHERE IsSynced"));
            Assert.Equal(0L, Sql("SELECT count(*) FROM Practice.isol1708 WHERE IsSynced"));
            Assert.Equal(1L, Sql("SELECT count(*) FROM Practice.isol1460 WHERE IsSynced"));
            // The config row was inserted a year earlier, so matching here shows that both date
            // columns were set to the recovery date.
            Assert.Equal(Date, Sql("SELECT UpdateDate FROM Practice.isol2000"));
            Assert.Equal(Date, Sql("SELECT LastChangeTime FROM Practice.isol2000"));
        }

        [Fact]
        public void DeleteTenant_DeletesTheConfigRecordAndUnsyncsEveryTable()
        {
            InsertConfig();
            foreach (string table in TrackedTables)
            {
                // Each table gets one synced and one unsynced record, so every "Updating ... - 1
                // record/s" line counts only the synced one.
                InsertRecord(table, 1, true, Date);
                InsertRecord(table, 2, false, Date);
            }

            string output = Run("-d", "tenant");

            Assert.Contains("Updating isol1460Records - 1 record/s", output);
            Assert.Contains("tenant details deleted", output);
            Assert.Contains("Update is successful", output);
            Assert.Equal(0L, Sql("SELECT count(*) FROM Practice.isol2000"));
            Assert.All(TrackedTables, table => Assert.Equal(0L, Sql("SELECT count(*) FROM Practice." + table + " WHERE IsSynced")));
        }

        [Fact]
        public void DumpFailedChangesets_WritesEveryRowWithCommasAsSpaces()
        {
            // The values follow column order: Id, DateUtc, TableName, EntityId, ChangeSet,
            // ExceptionText.
            Sql("INSERT INTO Practice.itb_SyncFailedChangeset VALUES (1, @date, 'isol1005', 7, @changeSet, @exception), (2, @date, 'isol1012', 8, 'b', 'c')",
                ("date", Date), ("changeSet", "{a,b}"), ("exception", "Timeout, retry"));

            string output = Run("-sf", "out.csv");

            Assert.Contains("2 row/s from itb_SyncFailedChangeset table output to file out.csv", output);
            // Every comma inside a value becomes a space, so "{a,b}" gives "{a b}" and "Timeout,
            // retry" gives "Timeout  retry" with two spaces. Concatenating Date formats it with
            // the current culture, so these lines match only if the program formats dates the same
            // way.
            Assert.Equal(new[]
            {
                "Id,DateUtc,TableName,EntityId,ChangeSet,ExceptionText",
                "1," + Date + ",isol1005,7,{a b},Timeout  retry",
                "2," + Date + ",isol1012,8,b,c"
            }, File.ReadAllLines(Path.Combine(workDir, "out.csv")));
        }

        [Fact]
        public void DumpStatistics_WritesEveryRowAsStored()
        {
            Sql("INSERT INTO Practice.itb_SyncStatistic VALUES (1, @date, 'isol1005', 12), (2, @date, 'isol1012', 0)", ("date", Date));

            string output = Run("-ss", "out.csv");

            Assert.Contains("2 row/s from itb_SyncStatistic table output to file out.csv", output);
            Assert.Equal(new[]
            {
                "Id,DateUtc,TableName,ChangesSent",
                "1," + Date + ",isol1005,12",
                "2," + Date + ",isol1012,0"
            }, File.ReadAllLines(Path.Combine(workDir, "out.csv")));
        }

        /// <summary>
        /// "-s" with no value is a wrong argument count, and "-x" is an unknown option; both must
        /// print the usage text and no "Update is" line.
        /// </summary>
        [Theory]
        [InlineData("-s")]
        [InlineData("-x", "1")]
        public void Usage_IsPrintedForAWrongArgumentCountOrAnUnknownOption(params string[] args)
        {
            string output = Run(args);

            Assert.Contains("DataSyncAdmin -ss <ss_User_filename.csv>", output);
            Assert.DoesNotContain("Update is", output);
        }

        /// <summary>
        /// "Tenant" is rejected only because of its capital letter, so the confirmation word is
        /// compared case-sensitively.
        /// </summary>
        [Theory]
        [InlineData("-r", "2020-13-45", "Format of date is incorrect")]
        [InlineData("-s", "true", "SyncEnabled value should be 1 or 0")]
        [InlineData("-d", "Tenant", "Usage: DataSyncAdmin -d tenant")]
        public void RejectedValue_ChangesNothing(string option, string value, string message)
        {
            InsertConfig();
            // This record was written a century after Date, so any recovery that did run would
            // have reset it.
            InsertRecord("isol1005", 1, true, Date.AddYears(100));

            string output = Run(option, value);

            Assert.Contains(message, output);
            Assert.Contains("Update is unsuccessful", output);
            Assert.False((bool)Sql("SELECT SyncEnabled FROM Practice.isol2000"));
            Assert.Equal(Date.AddYears(-1), Sql("SELECT UpdateDate FROM Practice.isol2000"));
            Assert.Equal(1L, Sql("SELECT count(*) FROM Practice.isol1005 WHERE IsSynced"));
        }

        [Fact]
        public void DeleteTenant_WithoutConfigRecord_LeavesTheSyncFlags()
        {
            // No config row is inserted, so isol2000 is empty when "-d" runs.
            InsertRecord("isol1005", 1, true, Date);

            string output = Run("-d", "tenant");

            Assert.Contains("Tenant details is not present", output);
            Assert.Contains("Update is unsuccessful", output);
            Assert.Equal(1L, Sql("SELECT count(*) FROM Practice.isol1005 WHERE IsSynced"));
        }

        /// <summary>Runs the program; returns what it printed, after checking that it exited with 0.</summary>
        string Run(params string[] args)
        {
            // Both streams are captured, so usage text and errors are seen whichever stream they
            // are written to.
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = workDir, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DataSyncAdmin.dll"));
            args.ToList().ForEach(start.ArgumentList.Add);
            start.Environment["COMMON_SCHEMA_CONNECTION_STRING"] = ConnectionString;

            using Process process = Process.Start(start);
            // All of stdout comes before all of stderr here, so the order in which lines were
            // written across the two streams is lost.
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            // On failure, the program's output becomes the assertion message.
            Assert.True(process.ExitCode == 0, output);
            return output;
        }

        static void InsertConfig()
        {
            // SyncEnabled is false and both date values are a year before Date, so the
            // rejected-value test can tell that neither was changed.
            Sql("INSERT INTO Practice.isol2000 VALUES (0, 0, false, @date, @date)", ("date", Date.AddYears(-1)));
        }

        static void InsertRecord(string table, int id, bool isSynced, DateTime lastWriteUtc)
        {
            // The table name is joined into the SQL text. The values fill the columns Id, IsSynced
            // and LastWriteUtc in that order.
            Sql("INSERT INTO Practice." + table + " VALUES (@id, @isSynced, @lastWriteUtc)", ("id", id), ("isSynced", isSynced), ("lastWriteUtc", lastWriteUtc));
        }

        /// <summary>Runs one statement; returns the first value of its first row, if any.</summary>
        static object Sql(string sql, params (string Name, object Value)[] parameters)
        {
            // Each call opens and closes its own connection, so no state carries over between
            // statements.
            using var connection = new NpgsqlConnection(ConnectionString);
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            foreach (var (name, value) in parameters)
            {
                command.Parameters.AddWithValue(name, value);
            }
            // This returns null when the statement yields no rows. PostgreSQL count(*) is bigint,
            // which is why the tests compare against long values such as 0L.
            return command.ExecuteScalar();
        }
    }
}
