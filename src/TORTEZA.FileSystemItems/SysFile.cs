using System;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// One file found by a scan.
    /// </summary>
    public class SysFile
    {
        public long ActualSize { set; get; }

        public int Attributes { set; get; }

        public DateTime Created { set; get; }

        public bool Deleted { set; get; }

        public FileID FileID { set; get; }

        public string FolderPath { set; get; }

        public bool IsDataResident { set; get; }

        public DateTime LastAccess { set; get; }

        public DateTime Modified { set; get; }

        public string Name { set; get; }

        public string ShortName { set; get; }

        public long SizeOnDisk { set; get; }

        public long? ReaderStream { set; get; }

        /// <summary>
        /// A List of DataRunAttribute for a non-resident file; otherwise a value stored as text.
        /// </summary>
        public object VMReaderStream { set; get; }
    }
}
