/*
 * Checks that MetaDataProperties and ImageProperties copy each other's metadata. The copy
 * constructor and Clone both take the shared fields along with a distinct extra-property
 * dictionary. ImageProperties.Clone also takes width, height and resolution, and Clone throws a
 * plain Exception when given an object of another type.
 */
using System;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;
using Xunit;

public class SysMessagingItemsTests
{
    /// <summary>
    /// Builds a new object and dictionary on each call, so no test sees another's changes.
    /// </summary>
    private static ImageProperties NewImage()
    {
        return new ImageProperties
        {
            FileName = "photo.jpg",
            Extension = ".jpg",
            Size = 2048,
            FileType = FileTypeEnum.Image,
            IsHidden = true,
            CreationDate = new DateTime(2020, 1, 2),
            m_ExtraProperty = new Dictionary<string, string> { { "Camera", "X1" } },
            Width = 640,
            Height = 480,
            Resolution = 72f
        };
    }

    [Fact]
    public void CopyConstructorAndClone_CopyTheMetadataWithTheirOwnExtraProperties()
    {
        ImageProperties source = NewImage();

        MetaDataProperties copy = new MetaDataProperties(source);
        MetaDataProperties cloned = new MetaDataProperties();
        cloned.Clone(source);

        // Both ways of copying must pass the same checks.
        foreach (MetaDataProperties target in new[] { copy, cloned })
        {
            Assert.Equal("photo.jpg", target.FileName);
            Assert.Equal(2048, target.Size);
            Assert.Equal(FileTypeEnum.Image, target.FileType);
            Assert.True(target.IsHidden);
            Assert.Equal(new DateTime(2020, 1, 2), target.CreationDate);
            Assert.Equal("X1", target.m_ExtraProperty["Camera"]);
            // The contents are equal but the dictionary instance differs, so changing one side's
            // extra properties cannot change the other.
            Assert.NotSame(source.m_ExtraProperty, target.m_ExtraProperty);
        }
    }

    [Fact]
    public void ImageClone_CopiesTheImageValues()
    {
        ImageProperties target = new ImageProperties();

        target.Clone(NewImage());

        Assert.Equal("photo.jpg", target.FileName);
        Assert.Equal(640, target.Width);
        Assert.Equal(480, target.Height);
        Assert.Equal(72f, target.Resolution);
        Assert.Equal("X1", target.m_ExtraProperty["Camera"]);
    }

    [Fact]
    public void Clone_RefusesAnotherType()
    {
        // Assert.Throws matches the exact type, so throwing a subclass of Exception would fail;
        // the second line shows that ImageProperties.Clone refuses a base MetaDataProperties.
        Assert.Throws<Exception>(() => new MetaDataProperties().Clone("photo.jpg"));
        Assert.Throws<Exception>(() => new ImageProperties().Clone(new MetaDataProperties()));
    }
}
