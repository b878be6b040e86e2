/*
 * A command-line administration tool for data syncing that takes exactly two arguments: a switch
 * and its value. Main dispatches on the switch to one of four operations, each returning a bool.
 * One deletes the web services config record and clears every IsSynced flag. One rewinds that
 * record's dates to a user-given date and clears IsSynced only on records written after it. One
 * sets the SyncEnabled flag. One dumps one of two tables to a CSV file through reflection. Every
 * operation opens and disposes its own services objects, and Main turns the returned bool into a
 * final "successful" or "unsuccessful" line.
 */
using System;
using Iris.Model;
using Iris.Model.EntityFramework;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

namespace DataSyncAdmin
{
    /// <summary>
    /// Holds only static members and no fields, so no state carries over from one operation to the
    /// next.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Every path either exits early through Environment.Exit after printing usage, or falls
        /// through to the closing success or failure message.
        /// </summary>
        static void Main(string[] args)
        {
            // Stays false unless the chosen operation reports success, so every rejected value
            // inside a recognised switch ends with "Update is unsuccessful".
            bool retval = false;

            // A null array prints usage and exits with code -1, while the other usage errors below
            // exit with code 0.
            if (args == null)
            {
                OutputArgumentMessage();
                Environment.Exit(-1);
            }

            // Any argument count other than two prints usage and exits before the summary message,
            // so that message is only printed for two-argument calls.
            if (args.Length == 2)
            {
                
                // The switch compares strings exactly and is case-sensitive, so "-D" or "-SF"
                // falls through to the default branch.
                switch (args[0])
                {
                    case "-d" :

                        // Equals is case-sensitive, so "Tenant" or "TENANT" takes the else branch
                        // and prints the usage hint instead.
                        if (args[1].Equals("tenant"))
                        {
                            using (SyncStatisticServices ss = new SyncStatisticServices())
                            {
                                // DeleteTenantDetails returns true only when the config record
                                // existed and its delete succeeded, so "tenant details deleted" is
                                // printed only in that case.
                                retval = DeleteTenantDetails();
                                if (retval)
                                {
                                    Console.WriteLine("tenant details deleted");
                                }
                            }
                        }
                        else
                        {
                            // retval is still false here, so the specific usage hint is followed
                            // by the general "Update is unsuccessful" line.
                            Console.WriteLine("");
                            Console.WriteLine("Incorrect parameters passed.");
                            Console.WriteLine("");
                            Console.WriteLine("To delete tenant details\n     Usage: DataSyncAdmin -d tenant");
                        }

                        break;

                    case "-r" :  //Recovery option

                        DateTime dt;
                        // TryParse uses the current culture, so the accepted layouts depend on the
                        // machine's regional settings; a date-only string parses to midnight of
                        // that day.
                        if (!DateTime.TryParse(args[1], out dt))
                        {
                            Console.WriteLine("");
                            Console.WriteLine("Format of date is incorrect");
                            // Breaking leaves retval false, so the format message is followed by
                            // "Update is unsuccessful" and nothing in the database is touched.
                            break;
                        }

                        // Parse runs with the same culture as the TryParse above, so it yields the
                        // same value already held in dt.
                        retval = ResetSyncing(DateTime.Parse(args[1]));
                        break;

                    case "-sf" :  //Sync Failed Changeset Dump  

                        // The switch itself is passed on so DumpToFile can pick the table; the
                        // filename goes straight to StreamWriter, so a relative name resolves
                        // against the current working directory.
                        retval = DumpToFile(args[0], args[1]);
                        break;

                    case "-ss":  //Sync Dump  

                        retval = DumpToFile(args[0], args[1]);
                        break;

                    case "-s" :  //Sync Update 

                        // Only the exact strings "0" and "1" are accepted; values such as "true"
                        // or "01" reach the error message below with retval still false.
                        if (args[1].Equals("0"))
                        {
                            retval = UpdateSyncEnabled(false);
                            break;
                        }
                        
                        if (args[1].Equals("1"))
                        {
                            retval = UpdateSyncEnabled(true);
                            break;
                        }

                        Console.WriteLine("");
                        Console.WriteLine("SyncEnabled value should be 1 or 0");

                        break; 

                    default:

                        // An unrecognised switch prints usage and exits with code 0 before any
                        // database work or summary message.
                        OutputArgumentMessage();
                        Environment.Exit(0);
                        break;
                } 
            }
            else
            {
                OutputArgumentMessage();
                Environment.Exit(0);
            }

            // The same "Update" wording is printed for the CSV dumps, since it only reflects the
            // bool returned by the chosen operation.
            if (retval)
            {
                Console.WriteLine("");
                Console.WriteLine("\nUpdate is successful");
                return;
            }

            Console.WriteLine("");
            Console.WriteLine("\nUpdate is unsuccessful");
            return;

        }

        /// <summary>
        /// Arguments options for SyncRecovery
        /// </summary>
        static void OutputArgumentMessage()
        {
            // Shared by the null-array, wrong-count and unknown-switch paths, so it always opens
            // with "Syntax is incorrect" whatever the cause.
            Console.WriteLine("");
            Console.WriteLine("Syntax is incorrect");
            Console.WriteLine("DataSyncAdmin: Provides recovery, onboarding and diagnostic facilities");
            Console.WriteLine("Argument Options:");
            Console.WriteLine("DataSyncAdmin -d tenant :  Delete tenant details ");
            Console.WriteLine("DataSyncAdmin -r <date> :  Recovers the datasync from the given date");
            Console.WriteLine("DataSyncAdmin -r <\"date time\"> :  Recovers the datasync from the given datetime");
            Console.WriteLine("DataSyncAdmin -s <0|1> :  Updates SyncEnabled");
            Console.WriteLine("DataSyncAdmin -sf <sf_User_filename.csv> :  Dumps the contents of the itb_SyncFailedChangeset table to sf_User_filename.csv");
            Console.WriteLine("DataSyncAdmin -ss <ss_User_filename.csv> :  Dumps the contents of the itb_SyncStatistic table to ss_User_filename.csv");
            Console.WriteLine("");
            return;
        }


        /// <summary>
        /// Writes one header row from the names of T's public instance properties declared on T
        /// itself (inherited ones are excluded). It uses the same binding flags as OutputRows, so
        /// the header columns line up with the value columns.
        /// </summary>
        private static void OutputHeader<T>(List<T> list, StreamWriter sw)
        {
            PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);

            // The loop stops one short of the end so that the last name gets the line terminator
            // instead of a trailing comma; properties A, B and C give "A,B,C" followed by NewLine.
            for (int i = 0; i < props.Length - 1; i++)
            {
                
                sw.Write(props[i].Name + ",");
            }

            // T must have at least one matching property, because with none this index is -1 and
            // throws.
            PropertyInfo prop = props[props.Length - 1];
            sw.Write(prop.Name + sw.NewLine);

            return;

        }


        /// <summary>
        /// Writes one line per item with property values in header order, and returns how many
        /// items were written.
        /// </summary>
        private static int OutputRows<T>(List<T> list, StreamWriter sw)
        {
            int rowCount = 0;

            foreach (var item in list)
            {
                PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);

                for (int i = 0; i < props.Length - 1; i++)
                {
                    PropertyInfo prop = props[i];
                    // A null value becomes an empty field, because the null from ?. concatenates
                    // as an empty string. Values are written without quoting, so a comma inside a
                    // value would add a column; DumpToFile guards against this for the failed
                    // changeset text fields.
                    sw.Write(prop.GetValue(item)?.ToString() + ",");
                }
                PropertyInfo lastProp = props[props.Length - 1];
                sw.Write(lastProp.GetValue(item)?.ToString() + sw.NewLine);
                // The header line is not counted, so the result equals list.Count.
                rowCount += 1;
            }
            return rowCount;
        }

        /// <summary>
        /// StreamWriter creates the file or overwrites an existing one, and the using block flushes
        /// and closes it once the header and rows are written. An empty list produces a header-only
        /// file and returns 0.
        /// </summary>
        public static int OutputCSV<T>(List<T> list, string filePath)
        {
            int retval = 0;
            using (var sw = new StreamWriter(filePath))
            {
                OutputHeader<T>(list, sw);
                retval = OutputRows<T>(list, sw);
            }

            return retval;
        }
        

        /// <summary>
        /// Dump the contents of the SyncFailedChangeset or SyncStatistic table to csv file, as requested by User
        /// </summary>
        private static bool DumpToFile(string TableArgument, string filename)
        {
            bool retval = false;

            int rows = 0;

            // Main only calls this with "-sf" or "-ss"; any other value skips both branches and
            // returns false without creating a file.
            if (TableArgument == "-sf")
            {
                using (SyncFailedChangesetServices services = new SyncFailedChangesetServices())
                {
                    // ReadAll loads the whole table into memory before anything is written.
                    List<SyncFailedChangesetEntity> allRecords = services.ReadAll();

                    allRecords.ForEach(s =>
                    {
                        // Commas in ChangeSet and ExceptionText become spaces so each record stays
                        // a single row with a fixed column count. Both fields must be non-null
                        // here, since Replace is called on them directly.
                        s.ChangeSet = s.ChangeSet.Replace(",", " ");
                        s.DateUtc = s.DateUtc;
                        s.EntityId = s.EntityId;
                        s.ExceptionText = s.ExceptionText.Replace(",", " ");
                        s.Id = s.Id;
                        s.TableName = s.TableName;
                    });

                    // The row count is printed and retval is set only after the file is closed, so
                    // an exception while writing skips both.
                    rows = OutputCSV<SyncFailedChangesetEntity>(allRecords, filename);
                    Console.WriteLine(rows.ToString() + " row/s from itb_SyncFailedChangeset table output to file " + filename);
                    retval = true;
                }
            }
            else
            {
                if (TableArgument == "-ss")
                {
                    using (SyncStatisticServices services = new SyncStatisticServices())
                    {
                        // Statistic rows are written as read, with no comma replacement in any
                        // column.
                        rows = OutputCSV<SyncStatisticEntity>(services.ReadAll(), filename);
                        Console.WriteLine(rows.ToString() + " row/s from itb_SyncStatistic table output to file " + filename);
                        retval = true;
                    }

                }
            }

            return retval;
        }


        /// <summary>
        /// Reset the UpdateDate, LastChangeTime and changetracking records for datasync recovery
        /// </summary>
        private static bool ResetSyncing(DateTime UserEnteredDate)
        {
            // Runs in two phases: first it rewinds the config record's two dates, then it marks
            // recent change-tracking records as unsynced so they are sent again.
            bool retval = false;

            //Updating UpdateDate and LastChangeTime on Iris web servces config record, isol2000

            SystemDefaultsIWSConfigEntity swsc;
            using (SystemDefaultsServices services = new SystemDefaultsServices())
            {
                // The config record is looked up by record type and id 0; "as" yields null if
                // nothing comes back or the result is another type.
                swsc = services.Read(SystemDefaultRecordType.IWSConfig, 0) as SystemDefaultsIWSConfigEntity;
                if (swsc == null)
                {
                    // With no existing record, a new entity carrying only the two dates is passed
                    // to Write.
                    swsc = new SystemDefaultsIWSConfigEntity();

                }

                // Both timestamps get the same user value, so syncing restarts from that single
                // point.
                swsc.UpdateDate = UserEnteredDate;
                swsc.LastChangeTime = UserEnteredDate;
                services.Write(swsc);

                Console.WriteLine("Updating UpdateDate and LastChangeTime on Iris web servces config record, isol2000 ");
                // Set once Write returns without throwing; the change-tracking phase below sets it
                // again at its end.
                retval = true;
            }


            //Updating isoldata

            using (ChangeTrackingServices sevices = new ChangeTrackingServices())
            {
                //isol1005
                List<Isol1005Record> isol1005Records = sevices.QueryIsol1005().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                // The filter above keeps only records still flagged IsSynced whose LastWriteUtc is
                // strictly later than the entered value. DateTime.Compare compares ticks and
                // ignores Kind, so the entered value is treated as UTC. With midnight entered, a
                // record written at 00:00:00 is kept as synced and one written at 00:00:01 is
                // reset.
                isol1005Records.ForEach(x =>
                {
                    // Flags are changed on the loaded objects here; they are only passed on
                    // through the single Update call at the end of this block.
                    x.IsSynced = false;
                });
                // The printed count is the number of records reset in this set, and it is 0 when
                // none match the filter.
                Console.WriteLine("Updating isol1005Records - " + isol1005Records.Count.ToString() + " record/s");

                //isol1012
                List<Isol1012Record> isol1012Records = sevices.QueryIsol1012().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1012Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1012Records - " + isol1012Records.Count.ToString() + " record/s");

                //isol2021
                List<Isol2021Record> isol2021Records = sevices.QueryIsol2021().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol2021Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol2021Records - " + isol2021Records.Count.ToString() + " record/s");

                //isol1444
                List<Isol1444Record> isol1444Records = sevices.QueryIsol1444().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1444Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1444Records - " + isol1444Records.Count.ToString() + " record/s");

                //isol1371
                List<Isol1371Record> isol1371Records = sevices.QueryIsol1371().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1371Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1371Records - " + isol1371Records.Count.ToString() + " record/s");

                //isol2003
                List<Isol2003Record> isol2003Records = sevices.QueryIsol2003().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol2003Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol2003Records - " + isol2003Records.Count.ToString() + " record/s");

                //isol1008
                List<Isol1008Record> isol1008Records = sevices.QueryIsol1008().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1008Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1008Records - " + isol1008Records.Count.ToString() + " record/s");

                //isol1009
                List<Isol1009Record> isol1009Records = sevices.QueryIsol1009().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1009Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1009Records - " + isol1009Records.Count.ToString() + " record/s");

                //isol1402
                List<Isol1402Record> isol1402Records = sevices.QueryIsol1402().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1402Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1402Records - " + isol1402Records.Count.ToString() + " record/s");

                //ClientTaxYearData
                List<ClientTaxYearDataRecord> ClientTaxYearDataRecords = sevices.QueryClientTaxYearData().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                // Same filter and reset as the isol record sets; only the record type differs.
                ClientTaxYearDataRecords.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating ClientTaxYearDataRecords - " + ClientTaxYearDataRecords.Count.ToString() + " record/s");

                //isol2010
                List<Isol2010Record> isol2010Records = sevices.QueryIsol2010().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol2010Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol2010Records - " + isol2010Records.Count.ToString() + " record/s");

                //isol1410
                List<Isol1410Record> isol1410Records = sevices.QueryIsol1410().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1410Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1410Records - " + isol1410Records.Count.ToString() + " record/s");

                //isol1202
                List<Isol1202Record> isol1202Records = sevices.QueryIsol1202().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1202Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1202Records - " + isol1202Records.Count.ToString() + " record/s");

                //isol1213
                List<Isol1213Record> isol1213Records = sevices.QueryIsol1213().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1213Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1213Records - " + isol1213Records.Count.ToString() + " record/s");

                //isol4000
                List<Isol4000Record> isol4000Records = sevices.QueryIsol4000().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol4000Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                // isol4000 sits between the 1xxx sets here, but order does not matter, because
                // nothing is saved until Update runs after every set.
                Console.WriteLine("Updating isol4000Records - " + isol4000Records.Count.ToString() + " record/s");

                //isol1426
                List<Isol1426Record> isol1426Records = sevices.QueryIsol1426().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1426Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1426Records - " + isol1426Records.Count.ToString() + " record/s");

                //isol1700
                List<Isol1700Record> isol1700Records = sevices.QueryIsol1700().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1700Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1700Records - " + isol1700Records.Count.ToString() + " record/s");

                //isol1701
                List<Isol1701Record> isol1701Records = sevices.QueryIsol1701().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1701Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1701Records - " + isol1701Records.Count.ToString() + " record/s");

                //isol1702
                List<Isol1702Record> isol1702Records = sevices.QueryIsol1702().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1702Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1702Records - " + isol1702Records.Count.ToString() + " record/s");

                //isol1707
                List<Isol1707Record> isol1707Records = sevices.QueryIsol1707().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1707Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1707Records - " + isol1707Records.Count.ToString() + " record/s");

                //isol1708
                List<Isol1708Record> isol1708Records = sevices.QueryIsol1708().Where(x => x.IsSynced == true && DateTime.Compare(x.LastWriteUtc, UserEnteredDate) > 0).ToList();
                isol1708Records.ForEach(x =>
                {
                    x.IsSynced = false;
                });
                Console.WriteLine("Updating isol1708Records - " + isol1708Records.Count.ToString() + " record/s");

                // One Update follows all the record sets, so every flag change is submitted
                // together. The config dates were already written earlier by their own services
                // object.
                sevices.Update();
                // True means both phases ran without throwing; no result from Update is checked
                // here.
                retval = true;
             };

            return retval;
        }


        /// <summary>
        /// Changes only the SyncEnabled flag on the web services config record and leaves the
        /// change-tracking records untouched.
        /// </summary>
        private static bool UpdateSyncEnabled(bool UserSyncEnabled)
        {

            bool retval = false;

            //Updating SyncEnabled on Iris web servces config record, isol2000

            using (SystemDefaultsServices services = new SystemDefaultsServices())
            {

                SystemDefaultsIWSConfigEntity swsc;
                // Same lookup as in ResetSyncing: record type IWSConfig with id 0, with null when
                // nothing suitable is returned.
                swsc = services.Read(SystemDefaultRecordType.IWSConfig, 0) as SystemDefaultsIWSConfigEntity;
                if (swsc == null)
                {
                    // A new entity written here carries only the SyncEnabled value, and every
                    // other field keeps its default.
                    swsc = new SystemDefaultsIWSConfigEntity();
                }

                swsc.SyncEnabled = UserSyncEnabled;
                services.Write(swsc);

                Console.WriteLine("Updating SyncEnabled = " + UserSyncEnabled + " on Iris web servces config Record, isol2000 ");
                // Set once Write returns without throwing, so "Update is successful" follows the
                // confirmation line.
                retval = true;
            }
            return retval;
            
        }

        /// <summary>
        /// delete the tenant details
        /// </summary>
        private static bool DeleteTenantDetails()
        {
            // Stays false when the record is missing or Delete fails, and in both cases the
            // change-tracking reset below is skipped.
            bool retval = false;
            using (SystemDefaultsServices services = new SystemDefaultsServices())
            {
                SystemDefaultsIWSConfigEntity swsc;
                swsc = services.Read(SystemDefaultRecordType.IWSConfig, 0) as SystemDefaultsIWSConfigEntity;
                // Only an existing config record is deleted; no new entity is created here, unlike
                // in the update methods.
                if (swsc != null)
                {
                    // The bool from Delete alone decides whether the flags below are reset and
                    // what Main reports.
                    retval = services.Delete(swsc);
                    if (!retval)
                    {
                        Console.WriteLine("\nFailed to delete the tenant details.\n");
                    }
                }
                else
                {
                    // Returns false without touching any change-tracking records.
                    Console.WriteLine("\nTenant details is not present in isol2000\n");
                }
            }

            // Flags are reset only after a successful delete, so a failed delete leaves every
            // record set as it was.
            if (retval)
            {
                using (ChangeTrackingServices sevices = new ChangeTrackingServices())
                {
                    //isol1005
                    List<Isol1005Record> isol1005Records = sevices.QueryIsol1005().Where(x => x.IsSynced == true).ToList();
                    // The filter above has no date condition, so every record flagged IsSynced in
                    // each set is reset, not only those written after a given time as in
                    // ResetSyncing.
                    isol1005Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1005Records - " + isol1005Records.Count.ToString() + " record/s");

                    //isol1012
                    List<Isol1012Record> isol1012Records = sevices.QueryIsol1012().Where(x => x.IsSynced == true).ToList();
                    isol1012Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1012Records - " + isol1012Records.Count.ToString() + " record/s");

                    //isol2021
                    List<Isol2021Record> isol2021Records = sevices.QueryIsol2021().Where(x => x.IsSynced == true).ToList();
                    isol2021Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol2021Records - " + isol2021Records.Count.ToString() + " record/s");

                    //isol1444
                    List<Isol1444Record> isol1444Records = sevices.QueryIsol1444().Where(x => x.IsSynced == true).ToList();
                    isol1444Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1444Records - " + isol1444Records.Count.ToString() + " record/s");

                    //isol1371
                    List<Isol1371Record> isol1371Records = sevices.QueryIsol1371().Where(x => x.IsSynced == true).ToList();
                    isol1371Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1371Records - " + isol1371Records.Count.ToString() + " record/s");

                    //isol2003
                    List<Isol2003Record> isol2003Records = sevices.QueryIsol2003().Where(x => x.IsSynced == true).ToList();
                    isol2003Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol2003Records - " + isol2003Records.Count.ToString() + " record/s");

                    //isol1008
                    List<Isol1008Record> isol1008Records = sevices.QueryIsol1008().Where(x => x.IsSynced == true).ToList();
                    isol1008Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1008Records - " + isol1008Records.Count.ToString() + " record/s");

                    //isol1009
                    List<Isol1009Record> isol1009Records = sevices.QueryIsol1009().Where(x => x.IsSynced == true).ToList();
                    isol1009Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1009Records - " + isol1009Records.Count.ToString() + " record/s");

                    //isol1402
                    List<Isol1402Record> isol1402Records = sevices.QueryIsol1402().Where(x => x.IsSynced == true).ToList();
                    isol1402Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1402Records - " + isol1402Records.Count.ToString() + " record/s");

                    //ClientTaxYearData
                    List<ClientTaxYearDataRecord> ClientTaxYearDataRecords = sevices.QueryClientTaxYearData().Where(x => x.IsSynced == true).ToList();
                    ClientTaxYearDataRecords.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    // The count covers every synced ClientTaxYearData record, since this path
                    // applies no date cutoff.
                    Console.WriteLine("Updating ClientTaxYearDataRecords - " + ClientTaxYearDataRecords.Count.ToString() + " record/s");

                    //isol2010
                    List<Isol2010Record> isol2010Records = sevices.QueryIsol2010().Where(x => x.IsSynced == true).ToList();
                    isol2010Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol2010Records - " + isol2010Records.Count.ToString() + " record/s");

                    //isol1410
                    List<Isol1410Record> isol1410Records = sevices.QueryIsol1410().Where(x => x.IsSynced == true).ToList();
                    isol1410Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1410Records - " + isol1410Records.Count.ToString() + " record/s");

                    //isol1202
                    List<Isol1202Record> isol1202Records = sevices.QueryIsol1202().Where(x => x.IsSynced == true).ToList();
                    isol1202Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1202Records - " + isol1202Records.Count.ToString() + " record/s");

                    //isol1213
                    List<Isol1213Record> isol1213Records = sevices.QueryIsol1213().Where(x => x.IsSynced == true).ToList();
                    isol1213Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1213Records - " + isol1213Records.Count.ToString() + " record/s");

                    //isol4000
                    List<Isol4000Record> isol4000Records = sevices.QueryIsol4000().Where(x => x.IsSynced == true).ToList();
                    isol4000Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol4000Records - " + isol4000Records.Count.ToString() + " record/s");

                    //isol1426
                    List<Isol1426Record> isol1426Records = sevices.QueryIsol1426().Where(x => x.IsSynced == true).ToList();
                    isol1426Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1426Records - " + isol1426Records.Count.ToString() + " record/s");

                    //isol1700
                    List<Isol1700Record> isol1700Records = sevices.QueryIsol1700().Where(x => x.IsSynced == true).ToList();
                    isol1700Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1700Records - " + isol1700Records.Count.ToString() + " record/s");

                    //isol1701
                    List<Isol1701Record> isol1701Records = sevices.QueryIsol1701().Where(x => x.IsSynced == true).ToList();
                    isol1701Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1701Records - " + isol1701Records.Count.ToString() + " record/s");

                    //isol1702
                    List<Isol1702Record> isol1702Records = sevices.QueryIsol1702().Where(x => x.IsSynced == true).ToList();
                    isol1702Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1702Records - " + isol1702Records.Count.ToString() + " record/s");

                    //isol1707
                    List<Isol1707Record> isol1707Records = sevices.QueryIsol1707().Where(x => x.IsSynced == true).ToList();
                    isol1707Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1707Records - " + isol1707Records.Count.ToString() + " record/s");

                    //isol1708
                    List<Isol1708Record> isol1708Records = sevices.QueryIsol1708().Where(x => x.IsSynced == true).ToList();
                    isol1708Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1708Records - " + isol1708Records.Count.ToString() + " record/s");

                    //isol0502
                    List<Isol0502Record> isol0502Records = sevices.QueryIsol0502().Where(x => x.IsSynced == true).ToList();
                    // isol0502 and isol1460 are reset on this path only; ResetSyncing does not
                    // touch these two sets.
                    isol0502Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol0502Records - " + isol0502Records.Count.ToString() + " record/s");

                    //isol1460
                    List<Isol1460Record> isol1460Records = sevices.QueryIsol1460().Where(x => x.IsSynced == true).ToList();
                    isol1460Records.ForEach(x =>
                    {
                        x.IsSynced = false;
                    });
                    Console.WriteLine("Updating isol1460Records - " + isol1460Records.Count.ToString() + " record/s");


                    // As in ResetSyncing, a single Update submits the flag changes from every set
                    // together.
                    sevices.Update();
                }
            }
            // The result reflects the delete only; the change-tracking reset adds no success check
            // of its own.
            return retval;
        }

    }
}
