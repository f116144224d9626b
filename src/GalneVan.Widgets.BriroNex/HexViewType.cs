/*
 * Internal enum with two hex view kinds: Mail and Attachment.
 */
#pragma warning disable 1591

namespace GalneVan.Widgets.BriroNex
{
    internal enum HexViewType
    {
        Mail,
        Attachment
    }
}
