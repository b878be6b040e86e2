-- Schema of the stand-in database: the tables of the host's practice database that the stand-in
-- Iris.Model library reads and writes, in their plainest form. Loading it drops them first.
DROP SCHEMA IF EXISTS Practice CASCADE;
CREATE SCHEMA Practice;

-- System-defaults records, by record type (0 = IWSConfig) and key.
CREATE TABLE Practice.isol2000 (
    RecordType integer NOT NULL,
    Key integer NOT NULL,
    SyncEnabled boolean NOT NULL,
    UpdateDate timestamp NOT NULL,
    LastChangeTime timestamp NOT NULL,
    PRIMARY KEY (RecordType, Key)
);

-- Change-tracked tables.
CREATE TABLE Practice.Isol1005 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1012 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol2021 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1444 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1371 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol2003 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1008 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1009 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1402 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.ClientTaxYearData (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol2010 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1410 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1202 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1213 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol4000 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1426 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1700 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1701 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1702 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1707 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1708 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol0502 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);
CREATE TABLE Practice.Isol1460 (Id integer PRIMARY KEY, IsSynced boolean NOT NULL, LastWriteUtc timestamp NOT NULL);

CREATE TABLE Practice.itb_SyncStatistic (
    Id integer PRIMARY KEY,
    DateUtc timestamp NOT NULL,
    TableName text NOT NULL,
    ChangesSent integer NOT NULL
);

CREATE TABLE Practice.itb_SyncFailedChangeset (
    Id integer PRIMARY KEY,
    DateUtc timestamp NOT NULL,
    TableName text NOT NULL,
    EntityId integer NOT NULL,
    ChangeSet text NOT NULL,
    ExceptionText text NOT NULL
);
