/*
 * Plain settable properties describing one partition's geometry and device; the DAL's Insert turns
 * an instance into a row of the PartitionInfo table, taking the row's reader id from PartitionID.
 */
namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Geometry and device details of one scanned partition.
    /// </summary>
    public class PartitionInfo
    {
        /// <summary>
        /// Raw boot sector bytes; the DAL stores them as Base64 text, and the tests decode that
        /// column to compare byte for byte.
        /// </summary>
        public byte[] BootSector { set; get; }

        public long BytesPerCluster { set; get; }

        public long BytesPerSectors { set; get; }

        public string DeviceID { set; get; }

        public string DeviceMediaType { set; get; }

        public string DeviceModel { set; get; }

        public long DeviceSize { set; get; }

        public FileSystemType FileSystemType { set; get; }

        public long FreeSpace { set; get; }

        public long Offset { set; get; }

        public long OffsetInSectors { set; get; }

        public PartitionId PartitionID { set; get; }

        public string PartitionLabel { set; get; }

        public string PartitionLabelWMI { set; get; }

        public string PartitionLetter { set; get; }

        public long SectorsPerCluster { set; get; }

        public long TotalSpace { set; get; }
    }
}
