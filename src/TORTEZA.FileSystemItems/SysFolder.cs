using System;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// One folder found by a scan.
    /// </summary>
    public class SysFolder
    {
        public int Attributes { set; get; }

        public DateTime Created { set; get; }

        public bool Deleted { set; get; }

        public FolderID FolderID { set; get; }

        /// <summary>
        /// Node number of the parent folder.
        /// </summary>
        public long ParentFolderID { set; get; }

        public string FolderPath { set; get; }

        public DateTime LastAccess { set; get; }

        public DateTime Modified { set; get; }

        public string Name { set; get; }

        public string ShortName { set; get; }
    }
}
