/*
 * System-style tool strip renderer that draws no border.
 */
using System.Windows.Forms;

namespace GalneVan.Widgets.BriroNex.Contacts
{
    public class MySR : ToolStripSystemRenderer
    {
        public MySR() { }
        /// <summary>
        /// Empty body skips the base border drawing.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) { }
    }
}
