namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kind of file a MetaDataProperties record describes.
    /// </summary>
    public enum FileTypeEnum
    {
        Image
    }
}
