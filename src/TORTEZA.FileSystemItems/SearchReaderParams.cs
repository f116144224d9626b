using System;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Field a search filters on besides the name text.
    /// </summary>
    public enum SearchFilterType
    {
        Name,
        CreatedDate,
        AccessedDate,
        ModifiedDate
    }

    /// <summary>
    /// A search over the files of chosen folders.
    /// </summary>
    public class SearchReaderParams
    {
        /// <summary>
        /// A List of object holding the SysFolder items to search in.
        /// </summary>
        public object FoldersToSearch { set; get; }

        public SearchFilterType FilterType { set; get; }

        public DateTime From { set; get; }

        public DateTime To { set; get; }

        public string TextToSearch { set; get; }
    }
}
