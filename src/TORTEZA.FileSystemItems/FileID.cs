namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Identifies a file by its node number and the folder that holds it.
    /// </summary>
    public class FileID
    {
        public long FileNodeNumber { set; get; }

        public FolderID ParentFolderID { set; get; }
    }
}
