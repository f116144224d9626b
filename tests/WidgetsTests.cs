/*
 * Renders a 60 by 25 tool strip with the system renderer and with MySR, then compares the colour
 * of the top pixel row with the bottom rows.
 */
using System.Drawing;
using System.Windows.Forms;
using GalneVan.Widgets.BriroNex.Contacts;
using Xunit;

public class WidgetsTests
{
    private static Bitmap Draw(ToolStripRenderer p_Renderer)
    {
        // The strip and the bitmap have the same size, so pixel row 24 is the strip's bottom edge.
        ToolStrip strip = new ToolStrip { Renderer = p_Renderer, Size = new Size(60, 25) };
        Bitmap bitmap = new Bitmap(60, 25);
        strip.DrawToBitmap(bitmap, new Rectangle(0, 0, 60, 25));
        return bitmap;
    }

    [Fact]
    public void MySR_DrawsTheToolStripWithoutItsBorder()
    {
        Bitmap system = Draw(new ToolStripSystemRenderer());
        Bitmap borderless = Draw(new MySR());

        // The system renderer draws its border along the bottom edge; MySR leaves the background.
        Assert.NotEqual(system.GetPixel(30, 0), system.GetPixel(30, 24));
        Assert.Equal(borderless.GetPixel(30, 0), borderless.GetPixel(30, 24));
        // Row 23 is checked too, so a line one pixel above the edge would also fail.
        Assert.Equal(borderless.GetPixel(30, 0), borderless.GetPixel(30, 23));
    }
}
