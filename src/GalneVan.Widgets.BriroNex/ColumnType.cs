/*
 * Public enum for the three kinds of column: text box, checkbox or image.
 */
#pragma warning disable 1591

namespace GalneVan.Widgets.BriroNex
{
    public enum ColumnType
    {
        TextBox,
        Checkbox,
        Image
    }
}
