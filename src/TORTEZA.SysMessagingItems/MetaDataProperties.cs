/*
 * Holds file-level metadata (name, extension, dates, size, type and attribute flags) plus an open
 * string dictionary of extra properties. It offers two ways to copy this data: a constructor that
 * builds a new record from another one, and a virtual Clone that overwrites an existing record in
 * place. Both copy the same set of values, and ImageProperties overrides Clone to add its own
 * fields. A new base field therefore has to be added to the constructor, to this Clone and to each
 * override.
 */
using System;
using System.Collections.Generic;
namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class MetaDataProperties
    {
        /// <summary>
        /// This is a public field, not a property, and the parameterless constructor leaves it
        /// null; both copy paths duplicate the dictionary, so each record owns its own instance.
        /// </summary>
        public Dictionary<string, string> m_ExtraProperty;
        public string Extension { get; set; }
        public string FileName { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public DateTime LastAccessTimeDate { get; set; }
        public long Size { get; set; }
        public FileTypeEnum? FileType { get; set; }
        public bool IsHidden { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsArchive { get; set; }
        public int Attributes { get; set; }
        public MetaDataProperties()
        {
        }
        /// <summary>
        /// A null argument fails on the first read with a NullReferenceException, which the catch
        /// rethrows; when the source's dictionary is null, the new record's dictionary stays null.
        /// </summary>
        public MetaDataProperties(MetaDataProperties p_MetaDataProperties)
        {
            try
            {
                Extension = p_MetaDataProperties.Extension;
                FileName = p_MetaDataProperties.FileName;
                IsArchive = p_MetaDataProperties.IsArchive;
                IsHidden = p_MetaDataProperties.IsHidden;
                IsReadOnly = p_MetaDataProperties.IsReadOnly;
                LastAccessTimeDate = p_MetaDataProperties.LastAccessTimeDate;

                LastModifiedDate = p_MetaDataProperties.LastModifiedDate;
                if (p_MetaDataProperties.m_ExtraProperty != null)
                    m_ExtraProperty = new Dictionary<string, string>(p_MetaDataProperties.m_ExtraProperty);
                Size = p_MetaDataProperties.Size;
                Attributes = p_MetaDataProperties.Attributes;
                FileType = p_MetaDataProperties.FileType;
                CreationDate = p_MetaDataProperties.CreationDate;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual bool Clone(object p_MetaDataProperties)
        {
            try
            {
                // Accepts a MetaDataProperties or any subclass, so an ImageProperties source works
                // here but only its base values are copied; null fails this test and throws.
                if (p_MetaDataProperties is MetaDataProperties)
                {

                    MetaDataProperties l_MetaDataProperties = p_MetaDataProperties as MetaDataProperties;
                    Extension = l_MetaDataProperties.Extension;
                    FileName = l_MetaDataProperties.FileName;
                    IsArchive = l_MetaDataProperties.IsArchive;
                    IsHidden = l_MetaDataProperties.IsHidden;
                    IsReadOnly = l_MetaDataProperties.IsReadOnly;
                    LastAccessTimeDate = l_MetaDataProperties.LastAccessTimeDate;

                    LastModifiedDate = l_MetaDataProperties.LastModifiedDate;
                    if (l_MetaDataProperties.m_ExtraProperty != null)
                        m_ExtraProperty = new Dictionary<string, string>(l_MetaDataProperties.m_ExtraProperty);

                    Size = l_MetaDataProperties.Size;
                    Attributes = l_MetaDataProperties.Attributes;
                    FileType = l_MetaDataProperties.FileType;
                    CreationDate = l_MetaDataProperties.CreationDate;
                }
                else
                {
                    throw new Exception("metaDataProperties type is not matching.");
                }
            }
            catch (Exception p_Exception)
            {

                throw p_Exception;
            }
            // Returns false even after a successful copy; callers can detect failure only through
            // the exception.
            return false;
        }
    }
}
