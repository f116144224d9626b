/*
 * Public enum for which contact control is current: Business or List.
 */
#pragma warning disable 1591

namespace GalneVan.Widgets.BriroNex.Contacts
{
    public enum CurrentContactControl
    {
        Business, 
        List
    }
}
