/*
 * Extends the file metadata record with image width, height, bit depth, capture time and
 * resolution values, and overrides Clone so an existing image record can be overwritten field by
 * field from another one. Clone does not call the base Clone; it repeats the base field copying
 * itself and then copies the image fields.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class ImageProperties : MetaDataProperties
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int BitDepth { get; set; }
        public DateTime DateTaken { get; set; }
        public float HorizontalResolution { get; set; }
        public float VerticalResolution { get; set; }
        public float Resolution { get; set; }

        public override bool Clone(object p_MetaDataProperties)
        {
            try
            {
                // Only an ImageProperties or a subclass passes this test, so a plain
                // MetaDataProperties or null goes to the else branch and throws before any field
                // of this record is changed.
                if (p_MetaDataProperties is ImageProperties)
                {

                    ImageProperties l_MetaDataProperties = p_MetaDataProperties as ImageProperties;
                    Extension = l_MetaDataProperties.Extension;
                    FileName = l_MetaDataProperties.FileName;
                    IsArchive = l_MetaDataProperties.IsArchive;
                    IsHidden = l_MetaDataProperties.IsHidden;
                    IsReadOnly = l_MetaDataProperties.IsReadOnly;
                    LastAccessTimeDate = l_MetaDataProperties.LastAccessTimeDate;

                    LastModifiedDate = l_MetaDataProperties.LastModifiedDate;
                    // When the source has no extra-property dictionary, the current one is kept
                    // rather than cleared; otherwise a new dictionary is built, so later edits to
                    // either record do not reach the other.
                    if (l_MetaDataProperties.m_ExtraProperty != null)
                        m_ExtraProperty = new Dictionary<string, string>(l_MetaDataProperties.m_ExtraProperty);

                    Size = l_MetaDataProperties.Size;
                    Attributes = l_MetaDataProperties.Attributes;
                    FileType = l_MetaDataProperties.FileType;
                    CreationDate = l_MetaDataProperties.CreationDate;

                    Width = l_MetaDataProperties.Width;
                    Height = l_MetaDataProperties.Height;
                    BitDepth = l_MetaDataProperties.BitDepth;
                    DateTaken = l_MetaDataProperties.DateTaken;
                    HorizontalResolution = l_MetaDataProperties.HorizontalResolution;
                    VerticalResolution = l_MetaDataProperties.VerticalResolution;
                    Resolution = l_MetaDataProperties.Resolution;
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
            // This line is reached only after a full copy, so false here does not mean failure; a
            // failed copy is reported only by the exception.
            return false;
        }
        public ImageProperties()
        {
        }
    }
}
