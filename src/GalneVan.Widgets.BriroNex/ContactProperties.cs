/*
 * Shared string keys for contact fields and flags, so each caller uses the same spelling. The
 * values are plain strings, so the compiler does not catch a mistyped literal used in their place.
 */
#pragma warning disable 1591

namespace GalneVan.Widgets.BriroNex
{
    public static class ContactProperties
    {
        public const string CHECKBOX = "CheckBox";
        public const string ISATTACHMENT = "IsAttachment";
        public const string HASATTACHMENT = "HasAttachment";
        public const string FULLNAME = "FullName";
        public const string COMPANY = "Company";
        public const string DESIGNATION = "Designation";
        public const string EMAILADDRESS1 = "EmailAddress1";
        public const string EMAILADDRESS2 = "EmailAddress2";
        public const string EMAILADDRESS3 = "EmailAddress3";
        public const string HOMEPHONE1 = "HomePhone1";
        public const string BUSINESSPHONE1 = "BusinessPhone1";
        public const string MOBILEPHONE1 = "MobilePhone1";
        /// <summary>
        /// The value is "FolderIDString", not "FolderID", so text compared against this key must
        /// use the longer form.
        /// </summary>
        public const string FOLDERID = "FolderIDString";
        /// <summary>
        /// A different key from ContactID below, so looking up one never matches the other.
        /// </summary>
        public const string UNIQCONTACTID = "UniqueContactID";
        public const string CONTACTID = "ContactID";
    }
}
