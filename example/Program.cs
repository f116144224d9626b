/*
 * Runs a demonstration against the storage layer. When CreateDataBase returns true for the
 * partition and scan type, it inserts a partition record, two folders and three files, commits,
 * and records folder items. In either case it then counts, pages, sorts and searches the files of
 * the docs folder. It also prints the data runs of one file in start order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using StorageDAL;
using TORTEZA.FileSystemItems;

namespace Example
{
    /// <summary>
    /// Stores a small scan of one partition through the storage layer and reads it back.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // The first argument, if given, becomes the name text for the first search below.
            string textToSearch = args.Length > 0 ? args[0] : "report";
            DataAccessLayerClass dal = DataAccessLayerClass.Instance();
            PartitionId partition = new PartitionId { PartitionIdOrOffset = 2048, ReaderId = "disk0" };
            FolderID root = new FolderID { FolderNodeNumber = 5, PartitionID = partition };
            // Both folders share one partition object, and docs has node number 6, the value later
            // passed to InsertIntoFolderItem.
            FolderID docs = new FolderID { FolderNodeNumber = 6, PartitionID = partition };
            // Kept in a variable because the same object is both inserted and used as the folder
            // to search.
            SysFolder docsFolder = new SysFolder { FolderID = docs, ParentFolderID = 5, Name = "docs", FolderPath = "D:\\docs", Modified = new DateTime(2024, 2, 1) };

            // Only a true result leads to inserting; otherwise nothing is written and the queries
            // below read whatever the layer already holds.
            if (dal.CreateDataBase(partition, ScanType.Quick))
            {
                Console.WriteLine("Created Storage/2048_Quick.sqlite; storing the scan.");
                // 1L << 34 is 17179869184 bytes, given as the partition's total space.
                dal.Insert(new PartitionInfo { PartitionID = partition, BootSector = new byte[512], FileSystemType = FileSystemType.NTFS, PartitionLetter = "D:", BytesPerCluster = 4096, TotalSpace = 1L << 34 }, null);
                dal.Insert(new SysFolder { FolderID = root, ParentFolderID = 5, Name = "D:", FolderPath = "D:\\" }, null);
                dal.Insert(docsFolder, null);
                // Resident files pass 0 as VMReaderStream, while the non-resident file below
                // passes its list of data runs.
                dal.Insert(new SysFile { FileID = new FileID { FileNodeNumber = 40, ParentFolderID = docs }, Name = "report.txt", FolderPath = "D:\\docs", ActualSize = 300, SizeOnDisk = 300, IsDataResident = true, VMReaderStream = 0, Created = new DateTime(2024, 3, 1), Modified = new DateTime(2024, 3, 2) }, null);
                dal.Insert(new SysFile { FileID = new FileID { FileNodeNumber = 41, ParentFolderID = docs }, Name = "notes.txt", FolderPath = "D:\\docs", ActualSize = 120, SizeOnDisk = 120, IsDataResident = true, VMReaderStream = 0, Created = new DateTime(2022, 6, 1), Modified = new DateTime(2022, 6, 5) }, null);
                List<DataRunAttribute> runs = new List<DataRunAttribute>
                {
                    new DataRunAttribute { VCNOffset = 1000, ClusterLength = 16 },
                    new DataRunAttribute { VCNOffset = 5000, ClusterLength = 8 },
                    new DataRunAttribute { VCNOffset = 9000, ClusterLength = 4 }
                };
                // The runs cover 16 + 8 + 4 = 28 clusters, and at 4096 bytes per cluster that is
                // 114688 bytes, the value given as SizeOnDisk, above the 110000-byte actual size.
                dal.Insert(new SysFile { FileID = new FileID { FileNodeNumber = 42, ParentFolderID = docs }, Name = "annual report.pdf", FolderPath = "D:\\docs", ActualSize = 110000, SizeOnDisk = 114688, VMReaderStream = runs, Created = new DateTime(2024, 1, 10), Modified = new DateTime(2024, 4, 20) }, null);
                dal.commitTransaction();
                dal.InsertIntoFolderItem(6);
                dal.InsertIntoFolderItem(-100);
            }
            else
            {
                Console.WriteLine("Opened the stored scan in Storage/2048_Quick.sqlite.");
            }

            Console.WriteLine("Files in D:\\docs: " + dal.getItemCount(docs));
            Console.WriteLine("First page by size, largest first: " + string.Join(", ", Column(dal.getPageOfFilesForFolder(0, 10, docs, "ActualSize", "DESC"), "Name")));

            // Only the node number is set, and Rows[0] throws if the lookup returns no row.
            DataRow pdf = dal.getFileFromDataBase(new FileID { FileNodeNumber = 42 }).Tables[0].Rows[0];
            Console.WriteLine("Data runs of " + pdf["Name"] + " (VCN offset:clusters):");
            // Select with an empty filter keeps every row and sorts by StartIndex ascending, so
            // the runs print in that order whatever order the table holds them in; the CompleteId
            // cast throws if that cell is DBNull.
            foreach (DataRow run in dal.getDataRunAttributesFromDataBase((string)pdf["CompleteId"]).Tables[0].Select("", "StartIndex"))
                Console.WriteLine("  " + run["VCNOffset"] + ":" + run["ClusterLength"]);

            // FoldersToSearch takes a List<object> holding SysFolder items.
            SearchReaderParams search = new SearchReaderParams { FoldersToSearch = new List<object> { docsFolder }, FilterType = SearchFilterType.Name, TextToSearch = textToSearch };
            Console.WriteLine("Name search '" + textToSearch + "': " + dal.getItemCount(search) + " found: " + string.Join(", ", Column(dal.getPageOfFilesForFolder(0, 10, search, "Name", "ASC"), "Name")));

            // The same params object is reused, so every field the second search reads is set
            // again here, including the name text left over from the first search.
            search.FilterType = SearchFilterType.ModifiedDate;
            search.From = new DateTime(2024, 1, 1);
            search.To = new DateTime(2025, 1, 1);
            search.TextToSearch = "";
            // This call passes no sort column or direction.
            Console.WriteLine("Modified in 2024: " + dal.getItemCount(search) + " found: " + string.Join(", ", Column(dal.getPageOfFilesForFolder(0, 10, search), "Name")));
        }

        /// <summary>
        /// Yields lazily, so the first table is read only when string.Join enumerates it; null
        /// cells come back as DBNull, which string.Join writes as an empty string.
        /// </summary>
        private static IEnumerable<object> Column(DataSet p_DataSet, string p_Column)
        {
            foreach (DataRow row in p_DataSet.Tables[0].Rows)
                yield return row[p_Column];
        }
    }
}
