namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Identifies a folder by its node number within a partition.
    /// </summary>
    public class FolderID
    {
        public long FolderNodeNumber { set; get; }

        public PartitionId PartitionID { set; get; }
    }
}
