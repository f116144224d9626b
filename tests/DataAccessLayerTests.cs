/*
 * These tests drive the shared DataAccessLayerClass through the life of per-partition SQLite scan
 * databases: creating and reopening a file, queueing inserts that reach disk only on commit or
 * when the batch is full, and reading folders, files and data runs back. They also cover paging,
 * sorting, name and date search, and folder-item marking. Every test first calls Open, because the
 * DAL runs its queries against the database it opened last. NewFolder and NewFile build the
 * fixture rows, and Store queues them and commits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using StorageDAL;
using TORTEZA.FileSystemItems;
using Xunit;

/// <summary>
/// The DAL is one shared instance over one open database, so its tests stay in this class and
/// run one after another; each opens a database of its own partition id.
/// </summary>
public class DataAccessLayerTests
{
    /// <summary>
    /// Fixed timestamp for all fixture dates; the date test puts files one second before it, at it,
    /// and one day after it.
    /// </summary>
    private static readonly DateTime Day = new DateTime(2024, 3, 10, 12, 0, 0);
    /// <summary>
    /// Used for the date fields a date test does not filter on, so those fields fall outside every
    /// searched range.
    /// </summary>
    private static readonly DateTime LongAgo = new DateTime(2000, 1, 1);
    /// <summary>
    /// Instance() returns one object shared by all tests, so any state a test changes, such as
    /// _TransactionSize, must be set back.
    /// </summary>
    private readonly DataAccessLayerClass m_DAL = DataAccessLayerClass.Instance();

    /// <summary>
    /// For example, id 101 gives &lt;current dir&gt;/Storage/101_Quick.sqlite, the path the DAL is
    /// expected to create for a Quick scan.
    /// </summary>
    private static string DataBasePath(long p_Id)
    {
        return Path.Combine(Directory.GetCurrentDirectory(), "Storage", p_Id + "_Quick.sqlite");
    }

    /// <summary>
    /// The leftover file is deleted first because CreateDataBase returns false when the file
    /// already exists. After this call the DAL's queries go to this partition's database.
    /// </summary>
    private PartitionId Open(long p_Id)
    {
        if (File.Exists(DataBasePath(p_Id)))
            File.Delete(DataBasePath(p_Id));
        // This ReaderId is what the Insert test later reads back from the PartitionInfo row.
        PartitionId partition = new PartitionId { PartitionIdOrOffset = p_Id, ReaderId = "disk0" };
        Assert.True(m_DAL.CreateDataBase(partition, ScanType.Quick));
        return partition;
    }

    private static SysFolder NewFolder(PartitionId p_Partition, long p_Node, long p_Parent, string p_Name)
    {
        return new SysFolder
        {
            FolderID = new FolderID { FolderNodeNumber = p_Node, PartitionID = p_Partition },
            ParentFolderID = p_Parent,
            Name = p_Name,
            FolderPath = "C:\\" + p_Name,
            Created = Day,
            LastAccess = Day,
            Modified = Day
        };
    }

    /// <summary>
    /// ActualSize is 100 times the node number (node 3 gives 300), so sorting by size follows node
    /// order. Files are resident with a VMReaderStream of 0 unless a test replaces them.
    /// </summary>
    private static SysFile NewFile(FolderID p_Folder, long p_Node, string p_Name)
    {
        return new SysFile
        {
            FileID = new FileID { FileNodeNumber = p_Node, ParentFolderID = p_Folder },
            Name = p_Name,
            FolderPath = "C:\\docs",
            ActualSize = 100 * p_Node,
            SizeOnDisk = 4096,
            IsDataResident = true,
            VMReaderStream = 0,
            Created = Day,
            LastAccess = Day,
            Modified = Day
        };
    }

    /// <summary>
    /// Insert with a null second argument only queues the statement; commitTransaction writes the
    /// whole queue.
    /// </summary>
    private void Store(params object[] p_Items)
    {
        foreach (object item in p_Items)
            m_DAL.Insert(item, null);
        m_DAL.commitTransaction();
    }

    /// <summary>
    /// Reads the Name column in the order the query returned it, so ordered assertions rely on the
    /// DAL's own ordering.
    /// </summary>
    private static string[] Names(DataSet p_DataSet)
    {
        return p_DataSet.Tables[0].Rows.Cast<DataRow>().Select(row => (string)row["Name"]).ToArray();
    }

    [Fact]
    public void CreateDataBase_MakesTheScanFileOnceAndReopensIt()
    {
        PartitionId first = Open(101);
        Assert.True(File.Exists(DataBasePath(101)));
        Store(NewFolder(first, 5, 0, "docs"));

        // A second create on the existing file reports false, and the single folder row shows the
        // connection is still on the first database.
        Assert.False(m_DAL.CreateDataBase(first, ScanType.Quick));
        Assert.Single(m_DAL.getAllFoldersFromDatabase().Tables[0].Rows);

        // Opening 102 moves the DAL to an empty database. getDataBaseConnection then moves it back
        // to 101 without recreating the file.
        Open(102);
        Assert.Empty(m_DAL.getAllFoldersFromDatabase().Tables[0].Rows);
        m_DAL.getDataBaseConnection(first, ScanType.Quick);
        Assert.Equal(new[] { "docs" }, Names(m_DAL.getAllFoldersFromDatabase()));
    }

    [Fact]
    public void Insert_StoresTheScanOnCommit()
    {
        PartitionId partition = Open(103);
        FolderID docs = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
        byte[] bootSector = { 0xEB, 0x52, 0x90, 0x4E, 0x54, 0x46, 0x53 };
        m_DAL.Insert(new PartitionInfo { BootSector = bootSector, PartitionID = partition, FileSystemType = FileSystemType.NTFS, PartitionLabel = "Bob's disk", TotalSpace = 1 << 30 }, null);
        m_DAL.Insert(NewFolder(partition, 5, 0, "docs"), null);
        m_DAL.Insert(NewFile(docs, 10, "a.txt"), null);
        SysFile nonResident = NewFile(docs, 11, "b.bin");
        nonResident.IsDataResident = false;
        nonResident.VMReaderStream = new List<DataRunAttribute> { new DataRunAttribute(), new DataRunAttribute() };
        m_DAL.Insert(nonResident, null);
        // The queued inserts are not in the database yet, so the count is still 0.
        Assert.Equal(0, m_DAL.getItemCount(docs));

        m_DAL.commitTransaction();

        // Commit empties the queue as well as writing it.
        Assert.Empty(m_DAL._lstInsertQuery);
        Assert.Equal(new[] { "a.txt", "b.bin" }, Names(m_DAL.getFolderFilesFromDataBase(docs)));
        // Uses a separate connection to check how the columns were actually stored.
        using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + DataBasePath(103)))
        {
            connection.Open();
            SQLiteCommand command = new SQLiteCommand("select BootSector, PartitionLabel, TotalSpace, ReaderId from PartitionInfo", connection);
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                Assert.True(reader.Read());
                Assert.Equal(bootSector, Convert.FromBase64String(reader.GetString(0)));
                Assert.Equal("Bob's disk", reader.GetString(1));
                Assert.Equal(1L << 30, reader.GetInt64(2));
                // The reader id comes from the PartitionId, not from any PartitionInfo property.
                Assert.Equal("disk0", reader.GetString(3));
            }
        }
    }

    [Fact]
    public void GetFileFromDataBase_ReadsTheFileAndItsLinkedDataRuns()
    {
        PartitionId partition = Open(104);
        FolderID docs = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
        // Each run has a different length, so the stored order can be checked against this list.
        List<DataRunAttribute> runs = new List<DataRunAttribute>
        {
            new DataRunAttribute { ClusterLength = 8 },
            new DataRunAttribute { ClusterLength = 16 },
            new DataRunAttribute { ClusterLength = 32 }
        };
        SysFile file = NewFile(docs, 11, "movie.avi");
        file.IsDataResident = false;
        file.VMReaderStream = runs;
        Store(file);

        // The lookup gives only a node number, with no parent folder, and still finds exactly one
        // row.
        DataRow row = (DataRow)Assert.Single(m_DAL.getFileFromDataBase(new FileID { FileNodeNumber = 11 }).Tables[0].Rows);
        Assert.Equal("movie.avi", row["Name"]);
        // The file row points at its chain through the Index of the first run.
        Assert.Equal(runs[0].Index, Convert.ToInt64(row["DataRunAttributeStartIndex"]));

        DataRow[] stored = m_DAL.getDataRunAttributesFromDataBase((string)row["CompleteId"]).Tables[0].Select("", "StartIndex");
        Assert.Equal(new[] { 8L, 16L, 32L }, stored.Select(run => Convert.ToInt64(run["ClusterLength"])));
        // The runs form a doubly linked chain: -1 marks no previous run at the head and no next
        // run at the tail. The middle run links runs[0] and runs[2].
        Assert.Equal(new[] { -1, runs[0].Index, runs[1].Index }, stored.Select(run => Convert.ToInt64(run["PreviousIndex"])));
        Assert.Equal(new[] { runs[1].Index, runs[2].Index, -1 }, stored.Select(run => Convert.ToInt64(run["NextIndex"])));
    }

    [Fact]
    public void GetPageOfFilesForFolder_PagesAndSortsTheFolder()
    {
        PartitionId partition = Open(105);
        FolderID docs = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
        FolderID other = new FolderID { FolderNodeNumber = 7, PartitionID = partition };
        // d.txt belongs to folder 7, so it must not count toward docs.
        Store(NewFile(docs, 1, "c.txt"), NewFile(docs, 2, "a.txt"), NewFile(docs, 3, "b.txt"), NewFile(other, 4, "d.txt"));

        Assert.Equal(3, m_DAL.getItemCount(docs));
        Assert.Equal(3, m_DAL.getFolderFilesFromDataBase(docs).Tables[0].Rows.Count);
        Assert.Equal(3, m_DAL.getAllPageOfFilesForFolder(docs).Tables[0].Rows.Count);
        // Without a sort the rows come back in stored order c, a, b; offset 1 skips c and the
        // limit of 5 takes the rest.
        Assert.Equal(new[] { "a.txt", "b.txt" }, Names(m_DAL.getPageOfFilesForFolder(1, 5, docs)));
        // Name DESC gives c, b, a; offset 1 with a limit of 2 gives b, a.
        Assert.Equal(new[] { "b.txt", "a.txt" }, Names(m_DAL.getPageOfFilesForFolder(1, 2, docs, "Name", "DESC")));
    }

    [Fact]
    public void GetAllFoldersFromDatabase_ListsEveryFolderWithItsParent()
    {
        PartitionId partition = Open(106);
        Store(NewFolder(partition, 5, 0, "root"), NewFolder(partition, 6, 5, "sub"));

        // Sorted here so the check does not depend on the order the query returns.
        DataRow[] folders = m_DAL.getAllFoldersFromDatabase().Tables[0].Select("", "FolderNodeNumber");

        Assert.Equal(new[] { "root", "sub" }, folders.Select(folder => (string)folder["Name"]));
        // ParentFolderNodeNumber holds the ParentFolderID given to NewFolder.
        Assert.Equal(new[] { 0L, 5L }, folders.Select(folder => Convert.ToInt64(folder["ParentFolderNodeNumber"])));
    }

    [Fact]
    public void InsertIntoFolderItem_MarksTheFoldersThatHoldItems()
    {
        PartitionId partition = Open(107);
        Store(NewFolder(partition, 5, 0, "root"), NewFolder(partition, 6, 5, "sub"));

        // updateFolderTable(6) sets the flag on folder 6 and InsertIntoFolderItem(6) records it.
        // Passing -100, which matches no folder, must not throw.
        m_DAL.updateFolderTable(6);
        m_DAL.InsertIntoFolderItem(6);
        m_DAL.InsertIntoFolderItem(-100);

        DataTable marked = m_DAL.getAllFolderItemContent(partition, ScanType.Quick).Tables[0];
        Assert.Contains(marked.Rows.Cast<DataRow>(), row => Convert.ToInt64(row["ContainsItem"]) == 6);
        Assert.DoesNotContain(marked.Rows.Cast<DataRow>(), row => Convert.ToInt64(row["ContainsItem"]) == 5);
        DataRow[] folders = m_DAL.getAllFoldersFromDatabase().Tables[0].Select("", "FolderNodeNumber");
        // Only folder 6, the second by node number, is flagged.
        Assert.Equal(new[] { false, true }, folders.Select(folder => Convert.ToBoolean(folder["IsContainsItem"])));

        // A directory sitting at the database path cannot be opened as a database, and the method
        // returns null instead of throwing.
        Directory.CreateDirectory(DataBasePath(130));
        Assert.Null(m_DAL.getAllFolderItemContent(new PartitionId { PartitionIdOrOffset = 130 }, ScanType.Quick));
    }

    [Fact]
    public void Search_FindsFilesByNameInTheChosenFolders()
    {
        PartitionId partition = Open(108);
        FolderID docs = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
        FolderID other = new FolderID { FolderNodeNumber = 7, PartitionID = partition };
        Store(NewFile(docs, 1, "report.doc"), NewFile(docs, 2, "notes.txt"), NewFile(docs, 3, "report-old.doc"), NewFile(other, 4, "report.pdf"));
        // The spaces around the text do not block matches. In docs it matches report.doc and
        // report-old.doc; report.pdf lives in folder 7.
        SearchReaderParams search = new SearchReaderParams
        {
            FoldersToSearch = new List<object> { NewFolder(partition, 5, 0, "docs") },
            FilterType = SearchFilterType.Name,
            TextToSearch = " report "
        };

        Assert.Equal(2, m_DAL.getItemCount(search));
        Assert.Equal(2, m_DAL.getPageOfFilesForFolder(search).Tables[0].Rows.Count);
        // Offset 1 over the two matches leaves one row.
        Assert.Single(m_DAL.getPageOfFilesForFolder(1, 5, search).Tables[0].Rows);
        // Ascending by name puts report-old.doc first, because '-' sorts before '.'. Offset 1 with
        // a limit of 1 therefore gives report.doc.
        Assert.Equal(new[] { "report.doc" }, Names(m_DAL.getPageOfFilesForFolder(1, 1, search, "Name", "ASC")));

        // Adding folder 7 brings in report.pdf, for 3 matches.
        search.FoldersToSearch = new List<object> { NewFolder(partition, 5, 0, "docs"), NewFolder(partition, 7, 0, "other") };
        Assert.Equal(3, m_DAL.getItemCount(search));

        // With no folders to search, the count is 0 and the unpaged query returns null instead of
        // an empty set.
        search.FoldersToSearch = new List<object>();
        Assert.Equal(0, m_DAL.getItemCount(search));
        Assert.Null(m_DAL.getPageOfFilesForFolder(search));
    }

    [Fact]
    public void Insert_WritesTheBatchWhenItReachesTheTransactionSize()
    {
        PartitionId partition = Open(109);
        FolderID docs = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
        // A small batch size makes the third Insert write the queue. It is reset in finally
        // because the instance is shared.
        m_DAL._TransactionSize = 3;
        try
        {
            m_DAL.Insert(NewFile(docs, 1, "a.txt"), null);
            m_DAL.Insert(NewFile(docs, 2, "b.txt"), null);
            Assert.Equal(0, m_DAL.getItemCount(docs));

            m_DAL.Insert(NewFile(docs, 3, "c.txt"), null);
            // The third insert reaches the size, so all three rows are written and the queue is
            // emptied.
            Assert.Equal(3, m_DAL.getItemCount(docs));
            Assert.Empty(m_DAL._lstInsertQuery);
        }
        finally
        {
            m_DAL._TransactionSize = 1000;
        }
    }

    [Fact]
    public void CommitTransaction_SkipsAFailingQueryAndCommitsTheRest()
    {
        PartitionId partition = Open(110);
        FolderID docs = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
        m_DAL.Insert(NewFile(docs, 1, "a.txt"), null);
        // A statement against a table that does not exist, placed between two good inserts; commit
        // still writes both files.
        m_DAL._lstInsertQuery.Add("INSERT INTO Missing VALUES(1)");
        m_DAL.Insert(NewFile(docs, 2, "b.txt"), null);

        m_DAL.commitTransaction();

        Assert.Equal(new[] { "a.txt", "b.txt" }, Names(m_DAL.getFolderFilesFromDataBase(docs)));
    }

    /// <summary>
    /// SQLite scalar function that calls Stoptransaction while commitTransaction is running one of
    /// its queued statements.
    /// </summary>
    [SQLiteFunction(Name = "stop_batch", Arguments = 0, FuncType = FunctionType.Scalar)]
    private class StopBatch : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            DataAccessLayerClass.Instance().Stoptransaction();
            return null;
        }
    }

    [Fact]
    public void Stoptransaction_EndsTheRunningBatchAndCommitsWhatRan()
    {
        // Registered before Open so that the connection the DAL opens can call stop_batch.
        SQLiteFunction.RegisterFunction(typeof(StopBatch));
        PartitionId partition = Open(111);
        FolderID docs = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
        m_DAL.Insert(NewFile(docs, 1, "a.txt"), null);
        // When commit reaches this statement, the batch stops: a.txt, which ran earlier, is
        // committed, and b.txt is never written.
        m_DAL._lstInsertQuery.Add("SELECT stop_batch()");
        m_DAL.Insert(NewFile(docs, 2, "b.txt"), null);

        m_DAL.commitTransaction();

        Assert.Equal(new[] { "a.txt" }, Names(m_DAL.getFolderFilesFromDataBase(docs)));
    }

    [Fact]
    public void SortedPages_IgnoreCaseAndFallBackToNameForAColumnThatIsNotAPlainName()
    {
        PartitionId partition = Open(112);
        FolderID docs = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
        // The sizes are c 100, B 200 and a 300, so size order differs from name order.
        Store(NewFile(docs, 1, "c.txt"), NewFile(docs, 2, "B.txt"), NewFile(docs, 3, "a.txt"));
        SearchReaderParams search = new SearchReaderParams
        {
            FoldersToSearch = new List<object> { NewFolder(partition, 5, 0, "docs") },
            FilterType = SearchFilterType.Name,
            TextToSearch = ""
        };

        // ActualSize ascending gives c (100), B (200), a (300).
        Assert.Equal(new[] { "c.txt", "B.txt", "a.txt" }, Names(m_DAL.getPageOfFilesForFolder(0, 10, docs, "ActualSize", "ASC")));
        // A sort string that is not a plain column name falls back to Name, compared without case:
        // a, B, c.
        Assert.Equal(new[] { "a.txt", "B.txt", "c.txt" }, Names(m_DAL.getPageOfFilesForFolder(0, 10, docs, "Name; DROP TABLE SysFile", "ASC")));
        // "1 --" also falls back to Name, and " desc" with a space and lower case still sorts
        // descending: c, B, a.
        Assert.Equal(new[] { "c.txt", "B.txt", "a.txt" }, Names(m_DAL.getPageOfFilesForFolder(0, 10, search, "1 --", " desc")));
        // The table still holds all three files after those sort strings.
        Assert.Equal(3, m_DAL.getItemCount(docs));
    }

    [Theory]
    [InlineData(SearchFilterType.CreatedDate)]
    [InlineData(SearchFilterType.AccessedDate)]
    [InlineData(SearchFilterType.ModifiedDate)]
    public void DateSearch_TakesFilesFromTheStartUpToButNotIncludingTheEnd(SearchFilterType p_Filter)
    {
        // Each filter value gets its own database id, so the theory cases do not share a file.
        PartitionId partition = Open(120 + (int)p_Filter);
        FolderID docs = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
        DateTime[] dates = { Day.AddSeconds(-1), Day, Day.AddDays(1) };
        string[] names = { "before.txt", "at-start.txt", "at-end.txt" };
        for (int i = 0; i < dates.Length; i++)
        {
            SysFile file = NewFile(docs, i + 1, names[i]);
            // Only the filtered field gets the test date; the other two stay LongAgo, outside the
            // range.
            file.Created = p_Filter == SearchFilterType.CreatedDate ? dates[i] : LongAgo;
            file.LastAccess = p_Filter == SearchFilterType.AccessedDate ? dates[i] : LongAgo;
            file.Modified = p_Filter == SearchFilterType.ModifiedDate ? dates[i] : LongAgo;
            m_DAL.Insert(file, null);
        }
        m_DAL.commitTransaction();
        SearchReaderParams search = new SearchReaderParams
        {
            FoldersToSearch = new List<object> { NewFolder(partition, 5, 0, "docs") },
            FilterType = p_Filter,
            From = Day,
            To = Day.AddDays(1),
            TextToSearch = ".txt"
        };

        Assert.Equal(1, m_DAL.getItemCount(search));
        Assert.Equal(new[] { "at-start.txt" }, Names(m_DAL.getPageOfFilesForFolder(search)));
        Assert.Equal(new[] { "at-start.txt" }, Names(m_DAL.getPageOfFilesForFolder(0, 5, search)));
        Assert.Equal(new[] { "at-start.txt" }, Names(m_DAL.getPageOfFilesForFolder(0, 5, search, "Name", "ASC")));
    }
}
