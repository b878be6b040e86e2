using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using Iris.Model;
using Iris.Model.EntityFramework;

namespace DataSyncAdmin.Models;

/// <summary>
///     Defines the context for access to the database
/// </summary>
internal class ModelContext : DbContext
{
    [DllImport("isollaw.dll", EntryPoint = "CICOREGetCommonSchemaConnectionString", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CICOREGetCommonSchemaConnectionString();

    #region Instantiation

    /// <summary>
    ///     Prevents any other classes to create a new instance of the context<br />
    ///     But you can use the "CreateNew()" method instead.
    /// </summary>
    /// <param name="connection">A valid mssql/Sql-Server connection string.</param>
    private ModelContext(string connection) : base(connection)
    {
        // EF must never create, drop or migrate this database, so the tables must already exist
        // with matching columns.
        Database.SetInitializer<ModelContext>(null);
        // Allows 180 seconds per command, well above the default of 30, so long queries over the
        // sync tables can finish.
        Database.CommandTimeout = 180;
    }

    /// <summary>
    ///     Creates a new instance of this class
    /// </summary>
    /// <returns>A new data-context.</returns>
    public static ModelContext CreateNew()
    {
        // The native call returns an ANSI string pointer, which is read before being rebuilt as a
        // SQL Server connection string.
        return new ModelContext(CreateSqlConnectionString(Marshal.PtrToStringAnsi(CICOREGetCommonSchemaConnectionString())));
    }

    /// <summary>
    ///     Parses a sql- connectionstring to esure that all parameters are valid for a sql-server
    /// </summary>
    /// <param name="connString">A valid mssql/Sql-Server connection string.</param>
    private static string CreateSqlConnectionString(string connString)
    {
        // The generic builder accepts any provider's keywords. Its indexer throws
        // ArgumentException when one of the four required keys below is absent.
        DbConnectionStringBuilder db = new DbConnectionStringBuilder { ConnectionString = connString };

        // Only the keys copied here carry over, and all others are dropped. With
        // PersistSecurityInfo off, the password is not returned from an open connection.
        SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder
        {
            DataSource = db["Data Source"].ToString(),
            InitialCatalog = db["Initial Catalog"].ToString(),
            UserID = db["User ID"].ToString(),
            Password = db["Password"].ToString(),
            ApplicationName = ".NET SQLClient Data Provider",
            PersistSecurityInfo = false,
            ConnectTimeout = 60
        };

        // The optional keys are copied only when present. int.Parse and bool.Parse throw
        // FormatException on malformed values.
        if (db.ContainsKey("Packet Size")) sb.PacketSize = int.Parse(db["Packet Size"].ToString());
        if (db.ContainsKey("Workstation ID")) sb.WorkstationID = db["Workstation ID"].ToString();
        if (db.ContainsKey("Use Encryption for Data")) sb.Encrypt = bool.Parse(db["Use Encryption for Data"].ToString());

        return sb.ConnectionString;
    }

    /// <summary>
    ///     Is called by entity framework when the model for this context is built.
    /// </summary>
    /// <param name="modelBuilder">The entity framework model builder</param>
    protected override void OnModelCreating(DbModelBuilder modelBuilder)
    {
        // Without this rule, EF would look for pluralized table names. With it, the explicit names
        // below map as given, such as Practice.itb_SyncStatistic.
        modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
        modelBuilder.HasDefaultSchema("Practice");
        modelBuilder.Entity<SyncChangeStoreEntity>().Map(m => m.ToTable("itb_SyncChangeStore"));
        modelBuilder.Entity<SyncStatisticEntity>().Map(m => m.ToTable("itb_SyncStatistic"));
        modelBuilder.Entity<SyncFailedChangesetEntity>().Map(m => m.ToTable("itb_SyncFailedChangeset"));
        base.OnModelCreating(modelBuilder);
    }
        
    #endregion

    #region Entity sets

    public DbSet<SyncChangeStoreEntity> SyncChangeStoreRecords { get; set; }
    public DbSet<SyncStatisticEntity> SyncStatisticRecords { get; set; }
    public DbSet<SyncFailedChangesetEntity> SyncFailedChangesetRecords { get; set; }
        
    #endregion
}
