/*
 * Stores scanned partition, file, folder and data-run records in one SQLite file per partition and
 * scan type, and reads them back for folder listing, paging, counting and search. A single shared
 * instance holds one connection, which CreateDataBase or getDataBaseConnection must set first;
 * CreateDataBase also creates the two write queues. Insert and the folder-marking methods turn
 * objects into SQL text and queue it, and Run_TransAction runs a queue inside one transaction once
 * it reaches _TransactionSize. Each read opens the shared connection when it is not open, fills a
 * DataSet or reads a scalar, then closes it, logging errors instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using TORTEZA.FileSystemItems;
using System.Data;
using System.Data.SQLite;
using log4net;

namespace StorageDAL
{
    /// <summary>
    /// Reached only through Instance(), because the constructor is private; every caller therefore
    /// shares one connection, one pair of statement queues and one stop flag.
    /// </summary>
    public class DataAccessLayerClass
    {
        #region Instance Related

        /// <summary>
        /// Appended after the "&lt;partition&gt;_&lt;scan type&gt;" part by GetDataBaseFileName, so
        /// it acts as the file extension rather than a complete file name.
        /// </summary>
        public const String DatabaseFileName = ".sqlite";
        /// <summary>
        /// Set on the first Instance() call and not replaced afterwards.
        /// </summary>
        private static DataAccessLayerClass DALInstance = null;
        /// <summary>
        /// The one connection every method here works on. CreateDataBase and getDataBaseConnection
        /// replace it, and most methods close it when they finish, so each user checks State and
        /// reopens it when it is not Open.
        /// </summary>
        private SQLiteConnection _sqliteConnectionInstance = null;
        private object objLock;
        /// <summary>
        /// Queue of INSERT text filled by Insert, including the data-run rows queued from inside
        /// GetQueryForInsertSysFileTable. It is null until CreateDataBase runs, so Insert must not
        /// be called before that.
        /// </summary>
        public List<string> _lstInsertQuery;
        /// <summary>
        /// Shared by updateFolderTable and InsertIntoFolderItem, so UPDATE and INSERT statements
        /// from both interleave in call order and run in the same batches. Like the insert queue,
        /// it is created only by CreateDataBase.
        /// </summary>
        public List<string> _lstUpdateQuery;
        /// <summary>
        /// Each queue is flushed when its Count equals this value exactly. With the default of
        /// 1000, the 1000th queued statement triggers the run and the queue then starts again from
        /// empty.
        /// </summary>
        public int _TransactionSize;
        /// <summary>
        /// Records whether the database file was already present when CreateDataBase last ran;
        /// getDataBaseConnection does not update it.
        /// </summary>
        public bool m_isDataBaseExists;

        /// <summary>
        /// Checked before each statement in Run_TransAction. Run_TransAction resets it to false
        /// when it starts, so only a Stoptransaction call made while a batch is executing has any
        /// effect.
        /// </summary>
        public bool blStoptransaction = false;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(DataAccessLayerClass));

        /// <summary>
        /// Simple hard coded constructor
        /// </summary>
        private DataAccessLayerClass()
        {
            // Default batch size used by Insert, updateFolderTable and InsertIntoFolderItem when
            // deciding to flush their queues.
            _TransactionSize = 1000;
            objLock = new object();
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the instance. It closes the connection if one
        /// was ever assigned and logs any failure, because an exception escaping a finalizer ends
        /// the process.
        /// </summary>
        ~DataAccessLayerClass()
        {
            try
            {
                if (_sqliteConnectionInstance != null)
                    _sqliteConnectionInstance.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
        }



        /// <summary>
        /// Singleton pattern - gives and returns the singleton (static/never-changing) instance of our Sqlite Database Access object
        /// </summary>
        /// <returns></returns>
        public static DataAccessLayerClass Instance()
        {
            // Builds the instance on the first call only; later calls return the same object
            // together with its current connection and queues.
            if (DALInstance == null)
                DALInstance = new DataAccessLayerClass();

            return DALInstance;
        }
        /// <summary>
        /// Creates DataBase file in Storage Folder and opens the connection to it.
        /// Returns true if the file was newly created, false if it was already there.
        /// </summary>
        public bool CreateDataBase(PartitionId p_currentPartitionID, ScanType p_ScanType)
        {
            bool blCreated = false;
            string filename = GetDataBaseFileName(p_currentPartitionID, p_ScanType);
            // Existence is checked before anything touches the file, because CreateFile below
            // would otherwise make every run look like a new database and trigger schema creation
            // on an existing file.
            m_isDataBaseExists = File.Exists(filename);
            {
                // Fresh queues replace any earlier ones, so statements still queued for a
                // previously opened database are dropped rather than written to the new file.
                _lstInsertQuery = new List<string>();
                _lstUpdateQuery = new List<string>();
                // The connection object is built before the schema step because
                // CreateDatabaseSchema uses and opens _sqliteConnectionInstance itself.
                _sqliteConnectionInstance = new SQLiteConnection(GetDatabaseConnectionString(filename));
                if (!m_isDataBaseExists)
                {
                    // Only for a file that did not exist: CreateFile makes the empty database
                    // file, and then the five tables and the SysFile index are created on it
                    // through the connection built above.
                    SQLiteConnection.CreateFile(filename);

                    //Create Database Tables.
                    CreateDatabaseSchema();
                    blCreated = true;
                }
                // For a new file the schema step has normally opened the connection already, so
                // this opens it only for an existing file or when schema creation stopped before
                // its Open call.
                if (_sqliteConnectionInstance.State != ConnectionState.Open)
                {
                    _sqliteConnectionInstance.Open();
                }
            }
            // True whenever the file did not exist and the creation path ran, even if table
            // creation failed and only logged the error.
            return blCreated;
        }

        /// <summary>
        /// Gets the database conncetion for the particular storgae device.
        /// </summary>
        /// <param name="p_currentPartitionID"></param>
        /// <param name="p_ScanType"></param>
        public void getDataBaseConnection(PartitionId p_currentPartitionID, ScanType p_ScanType)
        {
            try
            {
                // Uses the same naming rule as CreateDataBase, so a given partition id and scan
                // type always resolve to the same file under the Storage folder.
                string filename = GetDataBaseFileName(p_currentPartitionID, p_ScanType);
                // The previous connection is disposed before being replaced so its file handle is
                // released before the field points elsewhere.
                if (_sqliteConnectionInstance != null)
                    _sqliteConnectionInstance.Dispose();
                // Unlike CreateDataBase, no existence check, schema step or queue creation happens
                // here; it only points the shared connection at the file and opens it.
                _sqliteConnectionInstance = new SQLiteConnection(GetDatabaseConnectionString(filename));
                if (_sqliteConnectionInstance.State != ConnectionState.Open)
                {
                    _sqliteConnectionInstance.Open();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        ///  This API creates the DB Queries and calls Run_TransAction API. Where it makes Begin Tran, Execute the queries and makes Commit Tran.
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public bool Insert(Object instance, String p_strCompleteId)
        {
            bool result = false;
            string strQuery = null;
            //When it is PartitionInfo
            if (instance is PartitionInfo)
            {
                strQuery = GetQueryForInsertPartitionInfoTable(instance as PartitionInfo);
            }
            //When it is SysFile
            else if (instance is SysFile)
            {
                strQuery = GetQueryForInsertSysFileTable(instance as SysFile);
            }
            //When it is SysFolder
            else if (instance is SysFolder)
            {
                strQuery = GetQueryForInsertSysFolderTable(instance as SysFolder);
            }
            else if (instance is DataRunAttribute)
            {
                strQuery = GetQueryForInsertDataRunAttributeTable(instance as DataRunAttribute, p_strCompleteId);
            }
            // Each call adds exactly one entry and the check uses ==, so the queue never grows
            // past _TransactionSize. Nested Insert calls made while building a SysFile row can
            // flush the queue before this line adds the file row, so a file's runs and its row may
            // land in different transactions.
            _lstInsertQuery.Add(strQuery);
            if (_lstInsertQuery.Count == _TransactionSize)
            {
                // Statements left below the threshold stay queued until a caller invokes
                // commitTransaction directly.
                commitTransaction();
            }
            return result;
        }
        /// <summary>
        /// Runs The Transaction
        /// </summary>
        /// <param name="p_objList"></param>
        /// <returns></returns>
        private bool Run_TransAction(List<string> p_objList)
        {
            IDbConnection databaseConnection = null;
            IDbCommand dbcmd = null;
            IDbTransaction databaseTrans = null;
            bool blCommited = false;
            // Clearing the flag here means a stop request issued between batches is forgotten when
            // the next batch starts.
            blStoptransaction = false;
            try
            {

                #region Trans Code

                {
                    // Works on the shared connection rather than a new one, so the transaction and
                    // the Close in the finally block both affect the connection that every read
                    // method uses.
                    databaseConnection = _sqliteConnectionInstance;

                    if (databaseConnection.State != ConnectionState.Open)
                        databaseConnection.Open();
                    // One transaction wraps the whole list, so a batch of 1000 statements is
                    // written to the file in a single commit instead of one commit per statement.
                    databaseTrans = databaseConnection.BeginTransaction();
                    // A single command object is reused for the whole batch; only its CommandText
                    // changes per statement.
                    dbcmd = databaseConnection.CreateCommand();
                    for (int intIndex = 0; intIndex < p_objList.Count; intIndex++)
                    {
                        try
                        {
                            // When a stop is requested the loop ends early, and the statements
                            // already executed are still committed below.
                            if (blStoptransaction)
                                break;

                            String strDMLQuery = p_objList[intIndex];
                            dbcmd.CommandText = strDMLQuery;
                            dbcmd.ExecuteNonQuery();
                        }
                        catch (Exception exception)
                        {
                            // Only these two exact message texts abort the batch: the method
                            // returns false without calling Commit, and the finally block still
                            // disposes the command and closes the connection. Any other statement
                            // error is swallowed and the loop moves on, so the remaining
                            // statements still run and are committed.
                            if (exception.Message.Equals("database is locked") || exception.Message.Equals("unable to open database file"))
                            {
                                return blCommited;
                            }
                        }
                    }
                    // Reached after the loop finishes or is stopped; blCommited becomes true only
                    // if Commit itself returns without throwing.
                    databaseTrans.Commit();
                    blCommited = true;
                }

                #endregion
            }
            catch (Exception transactionEx)
            {
                // Errors from opening, beginning the transaction or committing land here and are
                // logged, and the result stays false on either message branch.
                Logger.Error(transactionEx.StackTrace);
                Logger.Error(transactionEx.Message);
                if (transactionEx.Message.Contains("unable to open database file")
                    || transactionEx.Message.Contains("database is locked"))
                {
                    blCommited = false;                    
                }
                else
                {
                    blCommited = false;
                }
            }
            finally
            {
                // Cleanup runs on every path, including the early return inside the loop. Closing
                // the connection here means the next reader or batch reopens it on demand.
                try
                {
                    if (dbcmd != null)
                        dbcmd.Dispose();
                    if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                        databaseConnection.Close();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.StackTrace);
                    Logger.Error(ex.Message);
                }
            }
            return blCommited;
        }

        /// <summary>
        /// Only sets the flag; a running Run_TransAction notices it before its next statement.
        /// </summary>
        public void Stoptransaction()
        {
            blStoptransaction = true;
        }

        public void commitTransaction()
        {
            try
            {
                // The boolean result of Run_TransAction is not examined here.
                this.Run_TransAction(_lstInsertQuery);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                // The queue is emptied whether the batch committed, was stopped or failed, so
                // statements from a failed batch are not retried.
                _lstInsertQuery.Clear();
            }
        }
        #endregion

        #region Query Generation Related

        /// <summary>
        /// Gets the Database File path for the particular storage media.
        /// </summary>
        /// <param name="p_CurrentPartitionId"></param>
        /// <param name="p_ScanType"></param>
        /// <returns></returns>
        private string GetDataBaseFileName(PartitionId p_CurrentPartitionId, ScanType p_ScanType)
        {
            string filename = null;
            try
            {
                // Folder need to create in the root directory to save all the Database files.
                string strDBFilePath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + "Storage";
                // The Storage folder is placed under the process's current working directory, so
                // the database location follows that directory; the folder is created on first
                // use.
                if (!Directory.Exists(strDBFilePath))
                    Directory.CreateDirectory(strDBFilePath);
                // Example: with a PartitionIdOrOffset of 2048 the file is the Storage folder
                // joined with 2048_, then the scan type's text, then .sqlite, using the platform's
                // path separator.
                filename = strDBFilePath + Path.DirectorySeparatorChar + p_CurrentPartitionId.PartitionIdOrOffset + "_" + p_ScanType + DatabaseFileName;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            // Null when building the path or creating the folder threw; the error is only logged
            // here.
            return filename;
        }

        /// <summary>
        /// Gets the Database Connection String of the database file path
        /// </summary>
        /// <param name="p_DataBaseFilePath"></param>
        /// <returns></returns>
        private string GetDatabaseConnectionString(string p_DataBaseFilePath)
        {
            // Builds a System.Data.SQLite connection string for database format version 3; the
            // file path is placed in it unquoted.
            return "Data Source=" + p_DataBaseFilePath + ";Version=3;New=false;";
        }

        /// <summary>
        /// Creates all the database tables for the database file.
        /// 1.PartitionInfo
        /// 2.SysFile
        /// 3.SysFolder
        /// 4.DataRunAttribute
        /// 5.FolderItem
        /// </summary>
        /// <returns></returns>
        private bool CreateDatabaseSchema()
        {
            bool IsCreatedSchema = false;
            try
            {
                //Create partition Info Database Table
                String strCreatePartitionInfoTableQuery = GetQueryForCreatePartitionInfoTable();
                //Create File Database Table
                String strCreateFileTableQuery = GetQueryForCreateSysFileTable();
                //Create Folder Database Table
                String strCreateFolderTableQuery = GetQueryForCreateSysFolderTable();
                //Create Database Table for Storing DataRun of a File
                String strCreateDataRunAttributeTableQuery = GetQueryForCreateDataRunAttributeTable();
                // GetQueryForUpdateFolderItemCountTable returns the CREATE TABLE statement for
                // FolderItem. The index statement has to run after the SysFile table exists, which
                // the order below keeps.
                String strCreateFolderIsContainsItemTableQuery = GetQueryForUpdateFolderItemCountTable();
                string strCreateFileIndex = GetQueryForIndexFileTable();
                // Opens the connection that CreateDataBase constructed. The statements run in the
                // order built above; if one throws, the remaining ones are skipped and the error
                // is logged, leaving only the tables created before it.
                if (_sqliteConnectionInstance != null)
                {
                    _sqliteConnectionInstance.Open();
                    SQLiteCommand commandTable = new SQLiteCommand(strCreatePartitionInfoTableQuery, _sqliteConnectionInstance);
                    commandTable.ExecuteNonQuery();
                    commandTable = new SQLiteCommand(strCreateFileTableQuery, _sqliteConnectionInstance);
                    commandTable.ExecuteNonQuery();
                    commandTable = new SQLiteCommand(strCreateFolderTableQuery, _sqliteConnectionInstance);
                    commandTable.ExecuteNonQuery();
                    commandTable = new SQLiteCommand(strCreateDataRunAttributeTableQuery, _sqliteConnectionInstance);
                    commandTable.ExecuteNonQuery();
                    commandTable = new SQLiteCommand(strCreateFolderIsContainsItemTableQuery, _sqliteConnectionInstance);
                    commandTable.ExecuteNonQuery();
                    commandTable = new SQLiteCommand(strCreateFileIndex, _sqliteConnectionInstance);
                    commandTable.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            return IsCreatedSchema;
        }

        /// <summary>
        /// Index on ParentFolderNodeNumber for the folder listing, paging, count and search
        /// queries, which all filter SysFile on that column.
        /// </summary>
        private string GetQueryForIndexFileTable()
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("CREATE INDEX Index_ParentId ON SysFile (ParentFolderNodeNumber)");
            return sbQuery.ToString();
        }

        /// <summary>
        /// The PartitionInfo INSERT gives no column list, so its values must stay in exactly this
        /// column order; adding or moving a column here means changing that builder too. BootSector
        /// has no declared type and receives Base64 text.
        /// </summary>
        private String GetQueryForCreatePartitionInfoTable()
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("CREATE TABLE PartitionInfo");
            sbQuery.Append("(BootSector");
            sbQuery.Append(",BytesPerCluster BIGINT");
            sbQuery.Append(",BytesPerSectors BIGINT");
            sbQuery.Append(",DeviceID TEXT");
            sbQuery.Append(",DeviceMediaType TEXT");
            sbQuery.Append(",DeviceModel TEXT");
            sbQuery.Append(",DeviceSize BIGINT");
            sbQuery.Append(",FileSystemType INT");
            sbQuery.Append(",FreeSpace BIGINT");
            sbQuery.Append(",Offset BIGINT");
            sbQuery.Append(",OffsetInSectors BIGINT");
            sbQuery.Append(",PartitionID BIGINT");
            sbQuery.Append(",ReaderId TEXT");
            sbQuery.Append(",PartitionLabel TEXT");
            sbQuery.Append(",PartitionLabelWMI TEXT");
            sbQuery.Append(",PartitionLetter TEXT");
            sbQuery.Append(",SectorsPerCluster BIGINT");
            sbQuery.Append(",TotalSpace BIGINT)");

            return sbQuery.ToString();
        }

        /// <summary>
        /// This API creates the Query to insert PartitionInfo object data to a PartitionInfo database table.
        /// </summary>
        /// <param name="partitionInfo"></param>
        /// <returns></returns>
        private String GetQueryForInsertPartitionInfoTable(PartitionInfo partitionInfo)
        {
            StringBuilder sbQuery = new StringBuilder();

            // The raw boot-sector bytes are stored as Base64 text inside a quoted literal;
            // Convert.ToBase64String throws if BootSector is null.
            string strBootSector = Convert.ToBase64String(partitionInfo.BootSector);

            // No column list follows the table name, so the values below must match the CREATE
            // TABLE PartitionInfo order one for one.
            sbQuery.Append("INSERT INTO PartitionInfo VALUES(");
            sbQuery.Append("'");
            sbQuery.Append(strBootSector);

            sbQuery.Append("'");
            sbQuery.Append(",");
            // Numeric fields are appended without quotes, and text fields go inside quotes after
            // EscapeSqlText doubles any quote. A null text field becomes an empty '' literal
            // because appending a null string to a StringBuilder adds nothing.
            sbQuery.Append(partitionInfo.BytesPerCluster);
            sbQuery.Append(",");
            sbQuery.Append(partitionInfo.BytesPerSectors);
            sbQuery.Append(",'");
            sbQuery.Append(EscapeSqlText(partitionInfo.DeviceID));
            sbQuery.Append("'");
            sbQuery.Append(",'");
            sbQuery.Append(EscapeSqlText(partitionInfo.DeviceMediaType));
            sbQuery.Append("'");
            sbQuery.Append(",'");
            sbQuery.Append(EscapeSqlText(partitionInfo.DeviceModel));
            sbQuery.Append("'");
            sbQuery.Append(",");
            sbQuery.Append(partitionInfo.DeviceSize);
            sbQuery.Append(",");
            // The file system type is stored as its underlying integer value, not its name.
            sbQuery.Append((int)partitionInfo.FileSystemType);
            sbQuery.Append(",");
            sbQuery.Append(partitionInfo.FreeSpace);
            sbQuery.Append(",");
            sbQuery.Append(partitionInfo.Offset);
            sbQuery.Append(",");
            sbQuery.Append(partitionInfo.OffsetInSectors);
            sbQuery.Append(",");
            // PartitionID is flattened into two columns: its PartitionIdOrOffset number here and
            // its ReaderId text just after.
            sbQuery.Append(partitionInfo.PartitionID.PartitionIdOrOffset);
            sbQuery.Append(",'");
            sbQuery.Append(EscapeSqlText(partitionInfo.PartitionID.ReaderId));
            sbQuery.Append("'");
            sbQuery.Append(",'");
            sbQuery.Append(EscapeSqlText(partitionInfo.PartitionLabel));
            sbQuery.Append("'");
            sbQuery.Append(",'");
            sbQuery.Append(EscapeSqlText(partitionInfo.PartitionLabelWMI));
            sbQuery.Append("'");
            sbQuery.Append(",'");
            sbQuery.Append(EscapeSqlText(partitionInfo.PartitionLetter));
            sbQuery.Append("'");
            sbQuery.Append(",");
            sbQuery.Append(partitionInfo.SectorsPerCluster);
            sbQuery.Append(",");
            sbQuery.Append(partitionInfo.TotalSpace);
            sbQuery.Append(")");


            return sbQuery.ToString();
        }
        
        /// <summary>
        /// This API creates the Query to create SysFile database table.
        /// </summary>
        /// <returns></returns>
        private String GetQueryForCreateSysFileTable()
        {
            // The SysFile INSERT builders name every column, so their rows do not depend on this
            // order; DataRunAttributeStartIndex and CompleteId tie a file row to its rows in
            // DataRunAttribute.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("CREATE TABLE SysFile");
            sbQuery.Append("(ActualSize BIGINT");
            sbQuery.Append(",Attributes INT");
            sbQuery.Append(",Created DATETIME");
            sbQuery.Append(",IsDeleted BOOLEAN");
            sbQuery.Append(",FileNodeNumber BIGINT");
            sbQuery.Append(",ParentFolderNodeNumber BIGINT");
            sbQuery.Append(",PartitionID BIGINT");
            sbQuery.Append(",ReaderID TEXT");
            sbQuery.Append(",FolderPath TEXT");
            sbQuery.Append(",IsDataResident BOOLEAN");
            sbQuery.Append(",LastAccess DATETIME");
            sbQuery.Append(",Modified DATETIME");
            sbQuery.Append(",Name TEXT");
            sbQuery.Append(",DataRunAttributeStartIndex BIGINT");
            sbQuery.Append(",ShortName TEXT");
            sbQuery.Append(",SizeOnDisk BIGINT");
            sbQuery.Append(",ReaderStream BIGINT");
            sbQuery.Append(",CompleteId TEXT)");
            return sbQuery.ToString();
        }

        /// <summary>
        /// This API creates the Query to insert SysFile object data to a SysFile database table.
        /// </summary>
        /// <param name="currentFile"></param>
        /// <returns></returns>
        private String GetQueryForInsertSysFileTable(SysFile currentFile)
        {
            string strFolderPath = null;
            string strFileName = null;
            string strShortName = null;

            // A new GUID per call becomes the file row's CompleteId and, for non-resident files,
            // the CompleteId of each of its data-run rows.
            string strDataRunGUID = Guid.NewGuid().ToString();

            // The caller's object is modified here: a null ReaderStream is set to -1 before it is
            // written.
            if (currentFile.ReaderStream == null)
            { currentFile.ReaderStream = -1; }
            // Single quotes are removed from paths and names rather than doubled, so a name such
            // as it's is stored as its; listings and searches then see the stripped text.
            if (currentFile.FolderPath != null)
                strFolderPath = currentFile.FolderPath.Replace("'","");
            if (currentFile.Name != null)
                strFileName = currentFile.Name.Replace("'", "");
            if (currentFile.ShortName != null)
                strShortName = currentFile.ShortName.Replace("'", "");
            // Only non-resident files whose VMReaderStream holds a List<DataRunAttribute> take
            // this branch; resident files and any other VMReaderStream value use the single-row
            // builder further down.
            if (!currentFile.IsDataResident && currentFile.VMReaderStream is List<DataRunAttribute>)
            {
                //Jump to DataBase Reader Stream Information.
                List<DataRunAttribute> lstDataRunAttibutes = currentFile.VMReaderStream as List<DataRunAttribute>;

                long previousIndex = -1;
                long nextIndex = -1;

                int intIndex = 0;
                int intCount = lstDataRunAttibutes.Count;
                // Links each run to its neighbours by their Index values. Example with runs whose
                // Index is 10, 20 and 30: the first gets previous -1 and next 20, the middle gets
                // 10 and 30, the last gets 20 and -1. A single run gets -1 on both sides, and an
                // empty list queues no runs.
                for (intIndex = 0; intIndex < intCount; intIndex++)
                {
                    if (intIndex - 1 >= 0)
                    {
                        previousIndex = lstDataRunAttibutes[intIndex - 1].Index;
                    }
                    else
                    {
                        previousIndex = -1;
                    }
                    
                    if (intIndex + 1 < intCount)
                    {
                        nextIndex = lstDataRunAttibutes[intIndex + 1].Index;
                    }
                    else
                    {
                        nextIndex = -1;
                    }
                    // These assignments change the caller's DataRunAttribute objects as well as
                    // the rows written.
                    lstDataRunAttibutes[intIndex].PreviousIndex = previousIndex;
                    lstDataRunAttibutes[intIndex].NextIndex = nextIndex;
                    // Each run is queued through Insert right away, so run rows enter the insert
                    // queue before this method returns the file row, and a size-triggered flush
                    // may happen in between.
                    Insert(lstDataRunAttibutes[intIndex], strDataRunGUID);
                }
                StringBuilder sbQuery1 = new StringBuilder();
                sbQuery1.Append("INSERT INTO SysFile(ActualSize,Attributes,Created,IsDeleted,FileNodeNumber,ParentFolderNodeNumber,PartitionID,ReaderID,FolderPath,IsDataResident,LastAccess,Modified,Name,DataRunAttributeStartIndex,ShortName,SizeOnDisk,ReaderStream,CompleteId) VALUES(");
                sbQuery1.Append(currentFile.ActualSize);
                sbQuery1.Append(",");
                sbQuery1.Append(currentFile.Attributes);
                sbQuery1.Append(",'");
                // Dates use the fixed yyyy-MM-dd HH:mm:ss text form, which the search queries rely
                // on when they compare dates as strings.
                sbQuery1.Append(currentFile.Created.ToString("yyyy-MM-dd HH:mm:ss"));
                sbQuery1.Append("',");
                // Booleans are written as 1 or 0.
                sbQuery1.Append((currentFile.Deleted == true) ? 1 : 0);
                sbQuery1.Append(",");
                sbQuery1.Append(currentFile.FileID.FileNodeNumber);
                sbQuery1.Append(",");
                sbQuery1.Append(currentFile.FileID.ParentFolderID.FolderNodeNumber);
                sbQuery1.Append(",");
                sbQuery1.Append(currentFile.FileID.ParentFolderID.PartitionID.PartitionIdOrOffset);
                sbQuery1.Append(",'");
                sbQuery1.Append(EscapeSqlText(currentFile.FileID.ParentFolderID.PartitionID.ReaderId));
                sbQuery1.Append("','");
                sbQuery1.Append(strFolderPath);
                sbQuery1.Append("',");
                sbQuery1.Append((currentFile.IsDataResident == true) ? 1 : 0);
                sbQuery1.Append(",'");
                sbQuery1.Append(currentFile.LastAccess.ToString("yyyy-MM-dd HH:mm:ss"));
                sbQuery1.Append("','");
                sbQuery1.Append(currentFile.Modified.ToString("yyyy-MM-dd HH:mm:ss"));
                sbQuery1.Append("','");
                sbQuery1.Append(strFileName);
                // The SysFile row's DataRunAttributeStartIndex is the Index of the first run, or -1
                // when there is none, and its CompleteId is the same GUID given to every run row, so
                // getDataRunAttributesFromDataBase can fetch all runs of this file with one
                // CompleteId lookup.
                sbQuery1.Append("','");
                sbQuery1.Append(intCount > 0 ? lstDataRunAttibutes[0].Index : -1);
                sbQuery1.Append("','");
                sbQuery1.Append(strShortName);
                sbQuery1.Append("',");
                // Size on disk is stored in whole units of 1024 bytes, truncated toward zero: 4096
                // becomes 4 and 1500 becomes 1.
                sbQuery1.Append((int)(currentFile.SizeOnDisk/1024));
                sbQuery1.Append(",");
                sbQuery1.Append(currentFile.ReaderStream);
                sbQuery1.Append(",'");
                sbQuery1.Append(strDataRunGUID);
                sbQuery1.Append("')");
                return sbQuery1.ToString();
            }

 
            // Single-row path: no data-run rows are queued, and the DataRunAttributeStartIndex
            // column receives the text form of VMReaderStream instead of a run index.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("INSERT INTO SysFile(ActualSize,Attributes,Created,IsDeleted,FileNodeNumber,ParentFolderNodeNumber,PartitionID,ReaderID,FolderPath,IsDataResident,LastAccess,Modified,Name,DataRunAttributeStartIndex,ShortName,SizeOnDisk,ReaderStream,CompleteId) VALUES(");
            sbQuery.Append(currentFile.ActualSize);
            sbQuery.Append(",");
            sbQuery.Append(currentFile.Attributes);
            sbQuery.Append(",'");
            sbQuery.Append(currentFile.Created.ToString("yyyy-MM-dd HH:mm:ss"));
            sbQuery.Append("',");
            sbQuery.Append((currentFile.Deleted == true) ? 1 : 0);
            sbQuery.Append(",");
            sbQuery.Append(currentFile.FileID.FileNodeNumber);
            sbQuery.Append(",");
            sbQuery.Append(currentFile.FileID.ParentFolderID.FolderNodeNumber);
            sbQuery.Append(",");
            sbQuery.Append(currentFile.FileID.ParentFolderID.PartitionID.PartitionIdOrOffset);
            sbQuery.Append(",'");
            sbQuery.Append(EscapeSqlText(currentFile.FileID.ParentFolderID.PartitionID.ReaderId));
            sbQuery.Append("','");
            sbQuery.Append(strFolderPath);
            sbQuery.Append("',");
            sbQuery.Append((currentFile.IsDataResident == true) ? 1 : 0);
            sbQuery.Append(",'");
            sbQuery.Append(currentFile.LastAccess.ToString("yyyy-MM-dd HH:mm:ss"));
            sbQuery.Append("','");
            sbQuery.Append(currentFile.Modified.ToString("yyyy-MM-dd HH:mm:ss"));
            sbQuery.Append("','");
            sbQuery.Append(strFileName);
            sbQuery.Append("','");
            sbQuery.Append(currentFile.VMReaderStream);
            sbQuery.Append("','");
            sbQuery.Append(strShortName);
            sbQuery.Append("',");
            sbQuery.Append((int)(currentFile.SizeOnDisk/1024));
            sbQuery.Append(",");
            sbQuery.Append(currentFile.ReaderStream);
            sbQuery.Append(",'");
            // The GUID is still written as CompleteId on this path even though no run rows carry
            // it.
            sbQuery.Append(strDataRunGUID);
            sbQuery.Append("')");
            return sbQuery.ToString();
        }


        /// <summary>
        /// This API creates the Query to create SysFolder database table.
        /// </summary>
        /// <returns></returns>
        private String GetQueryForCreateSysFolderTable()
        {
            // IsContainsItem starts at 0 for each folder inserted by this class and is set to 1 by
            // the UPDATE statements that updateFolderTable queues.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("CREATE TABLE SysFolder");
            sbQuery.Append("(Attributes INT");
            sbQuery.Append(",Created DATETIME");
            sbQuery.Append(",IsDeleted BOOLEAN");
            sbQuery.Append(",FolderNodeNumber BIGINT");
            sbQuery.Append(",ParentFolderNodeNumber BIGINT");
            sbQuery.Append(",PartitionID BIGINT");
            sbQuery.Append(",ReaderID TEXT");
            sbQuery.Append(",FolderPath TEXT");
            sbQuery.Append(",LastAccess DATETIME");
            sbQuery.Append(",Modified  DATETIME");
            sbQuery.Append(",Name TEXT");
            sbQuery.Append(",ShortName TEXT");
            sbQuery.Append(",IsContainsItem BOOLEAN)");
            return sbQuery.ToString();
        }

        /// <summary>
        /// Gets the query for Insert SysFolder Table
        /// </summary>
        /// <param name="currentFolder"></param>
        /// <returns></returns>
        private String GetQueryForInsertSysFolderTable(SysFolder currentFolder)
        {
            string strFolderPath = null;
            string strFileName = null;
            string strShortName = null;
            // As for files, single quotes are stripped from the path and names, while ReaderId
            // below is escaped by doubling instead.
            if (currentFolder.FolderPath != null)
                strFolderPath = currentFolder.FolderPath.Replace("'", "");
            if (currentFolder.Name != null)
                strFileName = currentFolder.Name.Replace("'", "");
            if (currentFolder.ShortName != null)
                strShortName = currentFolder.ShortName.Replace("'", "");
            
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("INSERT INTO SysFolder(Attributes,Created,IsDeleted,FolderNodeNumber,ParentFolderNodeNumber,PartitionID,ReaderID,FolderPath,LastAccess,Modified,Name,ShortName,IsContainsItem) VALUES(");
            sbQuery.Append(currentFolder.Attributes);
            sbQuery.Append(",'");
            sbQuery.Append(currentFolder.Created.ToString("yyyy-MM-dd HH:mm:ss"));
            sbQuery.Append("',");
            sbQuery.Append((currentFolder.Deleted == true) ? 1 : 0);
            sbQuery.Append(",");
            sbQuery.Append(currentFolder.FolderID.FolderNodeNumber);
            sbQuery.Append(",");
            // ParentFolderID is appended through its own text form, whereas the file builder
            // writes the parent's FolderNodeNumber property.
            sbQuery.Append(currentFolder.ParentFolderID);
            sbQuery.Append(",");
            sbQuery.Append(currentFolder.FolderID.PartitionID.PartitionIdOrOffset);
            sbQuery.Append(",'");
            sbQuery.Append(EscapeSqlText(currentFolder.FolderID.PartitionID.ReaderId));
            sbQuery.Append("','");
            sbQuery.Append(strFolderPath);
            sbQuery.Append("','");
            sbQuery.Append(currentFolder.LastAccess.ToString("yyyy-MM-dd HH:mm:ss"));
            sbQuery.Append("','");
            sbQuery.Append(currentFolder.Modified.ToString("yyyy-MM-dd HH:mm:ss"));
            sbQuery.Append("','");
            sbQuery.Append(strFileName);
            sbQuery.Append("','");
            sbQuery.Append(strShortName);
            sbQuery.Append("',");
            // Every folder is inserted with IsContainsItem 0; updateFolderTable is what marks it
            // as non-empty later.
            sbQuery.Append(0);
            sbQuery.Append(")");
            return sbQuery.ToString();
        }

        /// <summary>
        /// This API creates the Query to create DataRunAttribute database table.
        /// </summary>
        /// <returns></returns>
        private String GetQueryForCreateDataRunAttributeTable()
        {
            // Rows for one file share a CompleteId and are chained through PreviousIndex and
            // NextIndex, with -1 marking both ends of the chain.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("CREATE TABLE DataRunAttribute"); 
            sbQuery.Append("(StartIndex BIGINT");
            sbQuery.Append(",LogicalVCNOffsetInCluster BIGINT");
            sbQuery.Append(",VCNOffset BIGINT");
            sbQuery.Append(",LogicalClusterLength BIGINT");
            sbQuery.Append(",ClusterLength BIGINT");
            sbQuery.Append(",PreviousIndex BIGINT");
            sbQuery.Append(",NextIndex BIGINT");
            sbQuery.Append(",OffsetRealtiveToPreviousOperation INT");
            sbQuery.Append(",CompleteId TEXT)");
            return sbQuery.ToString();
        }


        private String GetQueryForUpdateFolderItemCountTable()
        {
            // FolderItem holds one folder id per row, written by InsertIntoFolderItem and read
            // back by getAllFolderItemContent.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("CREATE TABLE FolderItem(ContainsItem BIGINT)");
            return sbQuery.ToString();
        }

        /// <summary>
        /// This API creates the Query to insert DataRunAttribute object data to a DataRunAttribute database table.
        /// </summary>
        /// <param name="dataRunAttribute"></param>
        /// <returns></returns>
        private String GetQueryForInsertDataRunAttributeTable(DataRunAttribute dataRunAttribute, String p_strCompleteId)
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("INSERT INTO DataRunAttribute(StartIndex,LogicalVCNOffsetInCluster,VCNOffset,LogicalClusterLength,ClusterLength,PreviousIndex,NextIndex,OffsetRealtiveToPreviousOperation,CompleteId) VALUES(");
            // The run's Index goes into the StartIndex column, the enum offset is stored as its
            // integer value, and the CompleteId is the only quoted value.
            sbQuery.Append(dataRunAttribute.Index);
            sbQuery.Append(",");
            sbQuery.Append(dataRunAttribute.LogicalVCNOffsetInCluster);
            sbQuery.Append(",");
            sbQuery.Append(dataRunAttribute.VCNOffset);
            sbQuery.Append(",");
            sbQuery.Append(dataRunAttribute.LogicalClusterLength);
            sbQuery.Append(",");
            sbQuery.Append(dataRunAttribute.ClusterLength);
            sbQuery.Append(",");
            sbQuery.Append(dataRunAttribute.PreviousIndex);
            sbQuery.Append(",");
            sbQuery.Append(dataRunAttribute.NextIndex);
            sbQuery.Append(",");
            sbQuery.Append((int)dataRunAttribute.OffsetRealtiveToPreviousOperation);
            sbQuery.Append(",'");
            sbQuery.Append(p_strCompleteId);
            sbQuery.Append("')");
            return sbQuery.ToString();
        }

        /// <summary>
        /// Returns the text of the value with single quotes doubled, for use inside a quoted SQL literal.
        /// </summary>
        /// <param name="p_Value"></param>
        /// <returns></returns>
        private static string EscapeSqlText(object p_Value)
        {
            if (p_Value == null)
                return null;
            // Example: it's becomes it''s, which SQLite reads back as it's inside a quoted
            // literal. Non-string values such as ReaderId are turned into text with ToString
            // first, and a null value returns null.
            string strValue = p_Value.ToString();
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns the column name if it is a plain identifier, otherwise the Name column.
        /// </summary>
        /// <param name="p_ColName"></param>
        /// <returns></returns>
        private static string GetSafeColumnName(string p_ColName)
        {
            // Only names matching the identifier pattern reach the ORDER BY clause; anything else,
            // including null, an empty string or text with spaces such as Name DESC, falls back to
            // the Name column.
            if (p_ColName != null && Regex.IsMatch(p_ColName, "^[A-Za-z_][A-Za-z0-9_]*$"))
                return p_ColName;
            return "Name";
        }

        /// <summary>
        /// Returns DESC when requested, otherwise ASC.
        /// </summary>
        /// <param name="p_SortOrder"></param>
        /// <returns></returns>
        private static string GetSafeSortOrder(string p_SortOrder)
        {
            // Trimmed and case-insensitive: " desc " gives DESC, while null, empty or any other
            // text gives ASC.
            if (p_SortOrder != null && p_SortOrder.Trim().Equals("DESC", StringComparison.OrdinalIgnoreCase))
                return "DESC";
            return "ASC";
        }
        #endregion
        #region Database Read/Write Related


        /// <summary>
        /// Gets the filedetails for selected file.
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public DataSet getFileFromDataBase(FileID fileId)
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            System.Text.StringBuilder strQuery = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                // The node number is placed inside quotes; FileNodeNumber is declared BIGINT, so
                // SQLite applies integer affinity to the quoted value and the comparison is
                // numeric.
                strQuery = new System.Text.StringBuilder("select * from SysFile where FileNodeNumber = '" + fileId.FileNodeNumber + "'");

                dbcmd = new SQLiteCommand(strQuery.ToString(), databaseConnection);
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                // If Fill throws, the DataSet created just before it is still returned, possibly
                // empty; if the failure comes earlier, the result is null.
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                // The shared connection is closed after each read, so the next method reopens it
                // when needed.
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                strQuery = null;
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Gets the data run attribute information.
        /// </summary>
        /// <param name="p_strCompleteId"></param>
        /// <returns></returns>
        public DataSet getDataRunAttributesFromDataBase(string p_strCompleteId)
        {
            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            System.Text.StringBuilder strQuery = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                // The only file-level lookup here that binds its filter as a parameter; CompleteId
                // is the GUID written with the file's SysFile row and each of its runs.
                strQuery = new System.Text.StringBuilder("select * from DataRunAttribute where CompleteId = @CompleteId");
                dbcmd = new SQLiteCommand(strQuery.ToString(), databaseConnection);
                dbcmd.Parameters.AddWithValue("@CompleteId", p_strCompleteId);
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                strQuery = null;
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();

            }

            return dataSet;
        }

        /// <summary>
        /// Gets all the files and folder for the selected folder id.
        /// </summary>
        /// <param name="p_objFolderID"></param>
        /// <returns></returns>
        public DataSet getFolderFilesFromDataBase(FolderID p_objFolderID)
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            System.Text.StringBuilder strQuery = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                // Returns every SysFile row whose parent is the given folder, all in one DataSet.
                strQuery = new System.Text.StringBuilder("select * from SysFile where ParentFolderNodeNumber = '" + p_objFolderID.FolderNodeNumber + "'");

                dbcmd = new SQLiteCommand(strQuery.ToString(), databaseConnection);
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                strQuery = null;
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Gets the count of the total files and folder for the particular folder.
        /// </summary>
        /// <param name="p_objFolderID"></param>
        /// <returns></returns>
        public int getItemCount(FolderID p_objFolderID)
        {

            int resut = 0;
            SQLiteConnection databaseConnection = null;
            System.Text.StringBuilder strQuery = null;
            SQLiteCommand dbcmd = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                // count(CompleteId) counts rows whose CompleteId is not null; both SysFile insert
                // paths write a GUID there, so the count equals the SysFile rows under this
                // parent. A failure leaves the result at 0.
                strQuery = new System.Text.StringBuilder("select count(CompleteId) from SysFile where ParentFolderNodeNumber = '" + p_objFolderID.FolderNodeNumber + "'");

                dbcmd = new SQLiteCommand(strQuery.ToString(), databaseConnection);
                object lResult = dbcmd.ExecuteScalar();
                resut = Convert.ToInt32(lResult);

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                strQuery = null;
                dbcmd?.Dispose();
            }
            return resut;
        }

        /// <summary>
        /// Gets the particular rows/page for the folder from database.
        /// </summary>
        /// <param name="lowerPageBoundary"></param>
        /// <param name="rowsPerPage"></param>
        /// <param name="folderID"></param>
        /// <returns></returns>
        public DataSet getPageOfFilesForFolder(int lowerPageBoundary, int rowsPerPage, FolderID folderID)
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            System.Text.StringBuilder strQuery = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();

                // SQLite reads LIMIT a,b as offset a then count b: a lowerPageBoundary of 50 with
                // rowsPerPage 25 skips 50 rows and returns up to 25.
                strQuery = new System.Text.StringBuilder("select * from SysFile where ParentFolderNodeNumber = '" + folderID.FolderNodeNumber + "' LIMIT " + lowerPageBoundary + "," + rowsPerPage);

                dbcmd = new SQLiteCommand(strQuery.ToString(), databaseConnection);
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                strQuery = null;
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Gets the particular rows/page for the folder from database, based on selected column name and sort order.
        /// </summary>
        /// <param name="lowerPageBoundary"></param>
        /// <param name="rowsPerPage"></param>
        /// <param name="folderID"></param>
        /// <returns></returns>
        public DataSet getPageOfFilesForFolder(int lowerPageBoundary, int rowsPerPage, FolderID folderID, String p_ColName, String p_SortOrder)
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            System.Text.StringBuilder strQuery = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();

                // The sort column and direction pass through GetSafeColumnName and
                // GetSafeSortOrder before being placed in the text, because identifiers and
                // keywords cannot be bound as parameters. COLLATE NOCASE makes text sorting ignore
                // ASCII letter case, and the LIMIT applies after sorting.
                strQuery = new System.Text.StringBuilder("select * from SysFile where ParentFolderNodeNumber = '" + folderID.FolderNodeNumber + "'" +
                                                                                     " ORDER BY " + GetSafeColumnName(p_ColName) + " COLLATE NOCASE " + GetSafeSortOrder(p_SortOrder) +
                                                                                     " LIMIT " + lowerPageBoundary + "," + rowsPerPage);

                dbcmd = new SQLiteCommand(strQuery.ToString(), databaseConnection);
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                strQuery = null;
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Get the all folders from database.
        /// </summary>
        /// <returns></returns>
        public DataSet getAllFoldersFromDatabase()
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            System.Text.StringBuilder strQuery = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                // Reads the whole SysFolder table, including the IsContainsItem flag set by
                // updateFolderTable.
                strQuery = new System.Text.StringBuilder("select * from SysFolder");

                dbcmd = new SQLiteCommand(strQuery.ToString(), databaseConnection);
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                strQuery = null;
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Get all the FileItems for the particular folderID.
        /// </summary>
        /// <param name="p_ObjFolderID"></param>
        /// <returns></returns>
        public DataSet getAllPageOfFilesForFolder(FolderID p_ObjFolderID)
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            System.Text.StringBuilder strQuery = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                // Unpaged variant of the folder listing: every child row comes back in one
                // DataSet.
                strQuery = new System.Text.StringBuilder("select * from SysFile where ParentFolderNodeNumber = '" + p_ObjFolderID.FolderNodeNumber + "'");

                dbcmd = new SQLiteCommand(strQuery.ToString(), databaseConnection);
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                strQuery = null;
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Updates the Folder Table to indicated the folder is empty or not.
        /// </summary>
        /// <param name="p_FolderID"></param>
        public void updateFolderTable(long p_FolderID)
        {
            try
            {
                // The statement is only queued here; it reaches the database when the shared queue
                // fills or on the -100 call below.
                string strQuery = "UPDATE SysFolder SET IsContainsItem = 1 where FolderNodeNumber = " + p_FolderID;

                _lstUpdateQuery.Add(strQuery);
                // The queue is emptied after a size-triggered run whatever Run_TransAction
                // returned.
                if (_lstUpdateQuery.Count == _TransactionSize)
                {
                    this.Run_TransAction(_lstUpdateQuery);
                    _lstUpdateQuery.Clear();
                }

                // A call with -100 queues its own statement like any other and then runs
                // everything currently queued in one transaction.
                if (p_FolderID == -100)
                {
                    this.Run_TransAction(_lstUpdateQuery);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Insert the folder id into database to indicate the folder is not empty.
        /// </summary>
        /// <param name="p_FolderID"></param>
        public void InsertIntoFolderItem(long p_FolderID)
        {
            try
            {
                // Shares _lstUpdateQuery with updateFolderTable, so a flush from either method
                // writes the pending statements of both.
                string strQuery = "INSERT INTO FolderItem VALUES(" + p_FolderID + ")";

                _lstUpdateQuery.Add(strQuery);
                if (_lstUpdateQuery.Count == _TransactionSize)
                {
                    this.Run_TransAction(_lstUpdateQuery);
                    _lstUpdateQuery.Clear();
                }

                // Same -100 handling as updateFolderTable: the INSERT for -100 is queued first,
                // then the whole queue is run.
                if (p_FolderID == -100)
                {
                    this.Run_TransAction(_lstUpdateQuery);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Gets the ids of the folders which are not empty.
        /// </summary>
        /// <param name="p_currentPartitionID"></param>
        /// <param name="p_ScanType"></param>
        /// <returns></returns>
        public DataSet getAllFolderItemContent(PartitionId p_currentPartitionID, ScanType p_ScanType)
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            string strQuery = null;
            try
            {

                // Unlike the other readers, this first re-points the shared connection at the file
                // for the given partition and scan type, replacing whatever connection was current
                // for every later call.
                this.getDataBaseConnection(p_currentPartitionID, p_ScanType);
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                strQuery = "select ContainsItem from FolderItem";
                dbcmd = new SQLiteCommand(strQuery, databaseConnection);
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Get File details based on search filter and selected folders.
        /// </summary>
        /// <param name="lowerPageBoundary"></param>
        /// <param name="rowsPerPage"></param>
        /// <param name="p_ObjSearch"></param>
        /// <returns></returns>
        public DataSet getPageOfFilesForFolder(int lowerPageBoundary, int rowsPerPage, SearchReaderParams p_ObjSearch)
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            string strQuery = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                // Folder ids are placed into an IN list such as 5,7,9 built from each SysFolder's
                // node number. The cast requires FoldersToSearch to be a List<object>; any other
                // type throws, is logged, and the method returns null.
                string strFolders = getFoldersCommaSeperated((List<object>)p_ObjSearch.FoldersToSearch);

                // From is inclusive and To exclusive, and both compare as text against dates
                // stored in the same yyyy-MM-dd HH:mm:ss form. Each date filter also requires the
                // name to match the search text.
                if (p_ObjSearch.FilterType == SearchFilterType.Name)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                    " AND Name LIKE @TextToSearch LIMIT " + lowerPageBoundary + "," + rowsPerPage;
                else if (p_ObjSearch.FilterType == SearchFilterType.CreatedDate)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND Created >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Created < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch LIMIT " + lowerPageBoundary + "," + rowsPerPage;
                else if (p_ObjSearch.FilterType == SearchFilterType.AccessedDate)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND LastAccess >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND LastAccess < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch LIMIT " + lowerPageBoundary + "," + rowsPerPage;
                else if (p_ObjSearch.FilterType == SearchFilterType.ModifiedDate)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND Modified >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Modified < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch LIMIT " + lowerPageBoundary + "," + rowsPerPage;

                dbcmd = new SQLiteCommand(strQuery, databaseConnection);
                // The search text is trimmed at both ends and wrapped in % so LIKE matches it
                // anywhere in the name: "  report " becomes %report%. SQLite's LIKE ignores case
                // for ASCII letters by default, and a % or _ in the search text still acts as a
                // wildcard.
                dbcmd.Parameters.AddWithValue("@TextToSearch", "%" + p_ObjSearch.TextToSearch.TrimStart().TrimEnd() + "%");
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Get File details based on search filter and selected folders.
        /// </summary>
        /// <param name="lowerPageBoundary"></param>
        /// <param name="rowsPerPage"></param>
        /// <param name="p_ObjSearch"></param>
        /// <param name="p_strColName"></param>
        /// <param name="strOrder"></param>
        /// <returns></returns>
        public DataSet getPageOfFilesForFolder(int lowerPageBoundary, int rowsPerPage, SearchReaderParams p_ObjSearch, string p_strColName, string strOrder)
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            string strQuery = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                string strFolders = getFoldersCommaSeperated((List<object>)p_ObjSearch.FoldersToSearch);
                // The ORDER BY clause is placed before LIMIT in each query, so the page is cut
                // from the sorted result.
                string strOrderBy = " ORDER BY " + GetSafeColumnName(p_strColName) + " COLLATE NOCASE " + GetSafeSortOrder(strOrder);

                if (p_ObjSearch.FilterType == SearchFilterType.Name)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                    " AND Name LIKE @TextToSearch" + strOrderBy + " LIMIT " + lowerPageBoundary + "," + rowsPerPage;
                else if (p_ObjSearch.FilterType == SearchFilterType.CreatedDate)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND Created >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Created < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch" + strOrderBy + " LIMIT " + lowerPageBoundary + "," + rowsPerPage;
                else if (p_ObjSearch.FilterType == SearchFilterType.AccessedDate)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND LastAccess >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND LastAccess < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch" + strOrderBy + " LIMIT " + lowerPageBoundary + "," + rowsPerPage;
                else if (p_ObjSearch.FilterType == SearchFilterType.ModifiedDate)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND Modified >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Modified < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch" + strOrderBy + " LIMIT " + lowerPageBoundary + "," + rowsPerPage;

                dbcmd = new SQLiteCommand(strQuery, databaseConnection);
                dbcmd.Parameters.AddWithValue("@TextToSearch", "%" + p_ObjSearch.TextToSearch.TrimStart().TrimEnd() + "%");
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Get File details based on search filter and selected folders.
        /// </summary>
        /// <param name="p_ObjSearch"></param>
        /// <returns></returns>
        public DataSet getPageOfFilesForFolder(SearchReaderParams p_ObjSearch)
        {

            DataSet dataSet = null;
            SQLiteConnection databaseConnection = null;
            SQLiteCommand dbcmd = null;
            SQLiteDataAdapter sqlLiteAdp = null;
            string strQuery = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                // Same filters as the paged overloads but without ORDER BY or LIMIT, so every
                // match comes back in one DataSet.
                string strFolders = getFoldersCommaSeperated((List<object>)p_ObjSearch.FoldersToSearch);

                if (p_ObjSearch.FilterType == SearchFilterType.Name)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                    " AND Name LIKE @TextToSearch";
                else if (p_ObjSearch.FilterType == SearchFilterType.CreatedDate)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND Created >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Created < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch";
                else if (p_ObjSearch.FilterType == SearchFilterType.AccessedDate)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND LastAccess >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND LastAccess < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch";
                else if (p_ObjSearch.FilterType == SearchFilterType.ModifiedDate)
                    strQuery = "select * from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND Modified >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Modified < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch";

                dbcmd = new SQLiteCommand(strQuery, databaseConnection);
                dbcmd.Parameters.AddWithValue("@TextToSearch", "%" + p_ObjSearch.TextToSearch.TrimStart().TrimEnd() + "%");
                sqlLiteAdp = new SQLiteDataAdapter(dbcmd);
                dataSet = new DataSet();
                sqlLiteAdp.Fill(dataSet);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                dbcmd?.Dispose();
                sqlLiteAdp?.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// Gets folder values commma seperated.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private string getFoldersCommaSeperated(List<object> list)
        {
            String strFolders = null;
            char[] charsToTrim = { ',' };
            try
            {
                // Each item must be a SysFolder; an InvalidCastException stops the loop, is
                // logged, and the ids gathered before it are still returned.
                foreach (Object tempObj in list)
                {
                    SysFolder sysFolder = (SysFolder)tempObj;
                    strFolders = strFolders + sysFolder.FolderID.FolderNodeNumber.ToString() + ",";
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            // Only the trailing comma is removed: folders 5, 7 and 9 build "5,7,9," which becomes
            // "5,7,9".
            return strFolders.TrimEnd(charsToTrim);

        }

        /// <summary>
        /// gets the count of the total rows based on search filter and selected folders.
        /// </summary>
        /// <param name="p_ObjSearch"></param>
        /// <returns></returns>
        public int getItemCount(SearchReaderParams p_ObjSearch)
        {

            int result = 0;
            SQLiteConnection databaseConnection = null;
            SQLiteCommand dbcmd = null;
            string strQuery = null;
            try
            {
                databaseConnection = _sqliteConnectionInstance;
                if (databaseConnection.State != ConnectionState.Open)
                    databaseConnection.Open();
                string strFolders = getFoldersCommaSeperated((List<object>)p_ObjSearch.FoldersToSearch);

                // Uses the same WHERE clauses as getPageOfFilesForFolder(SearchReaderParams), so
                // the count matches the rows that overload returns for the same parameters; a
                // failure leaves the result at 0.
                if (p_ObjSearch.FilterType == SearchFilterType.Name)
                    strQuery = "select count(CompleteId) from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                    " AND Name LIKE @TextToSearch";
                else if (p_ObjSearch.FilterType == SearchFilterType.CreatedDate)
                    strQuery = "select count(CompleteId) from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND Created >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Created < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch";
                else if (p_ObjSearch.FilterType == SearchFilterType.AccessedDate)
                    strQuery = "select count(CompleteId) from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND LastAccess >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND LastAccess < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch";
                else if (p_ObjSearch.FilterType == SearchFilterType.ModifiedDate)
                    strQuery = "select count(CompleteId) from SysFile where " + "ParentFolderNodeNumber IN ( " + strFolders + " )" +
                               " AND Modified >= '" + p_ObjSearch.From.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Modified < '" + p_ObjSearch.To.ToString("yyyy-MM-dd HH:mm:ss") + "' AND Name LIKE @TextToSearch";


                dbcmd = new SQLiteCommand(strQuery, databaseConnection);
                dbcmd.Parameters.AddWithValue("@TextToSearch", "%" + p_ObjSearch.TextToSearch.TrimStart().TrimEnd() + "%");
                object lResult = dbcmd.ExecuteScalar();
                result = Convert.ToInt32(lResult);

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.Message);
            }
            finally
            {
                if (databaseConnection != null && databaseConnection.State == System.Data.ConnectionState.Open)
                    databaseConnection.Close();
                dbcmd?.Dispose();
            }
            return result;
        }
    #endregion
    }
}
