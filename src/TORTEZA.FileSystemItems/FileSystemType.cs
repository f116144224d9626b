namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// File system of a partition; stored as its integer value.
    /// </summary>
    public enum FileSystemType
    {
        NTFS
    }
}
