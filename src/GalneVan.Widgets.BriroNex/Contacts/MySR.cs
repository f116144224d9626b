using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace GalneVan.Widgets.BriroNex.Contacts
{
    /// <summary>
    /// Renderer keeping the system toolbar look without its border.
    /// </summary>
    public class MySR : ToolStripSystemRenderer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MySR() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) { }
    }
}
