namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Identifies a partition by its id or offset and the reader it was scanned through.
    /// </summary>
    public class PartitionId
    {
        public long PartitionIdOrOffset { set; get; }

        public string ReaderId { set; get; }
    }
}
