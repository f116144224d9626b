namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Kind of scan; its name is part of the scan's database file name.
    /// </summary>
    public enum ScanType
    {
        Quick
    }
}
