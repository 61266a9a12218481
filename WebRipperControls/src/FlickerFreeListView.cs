using System.Windows.Forms;

namespace WebRipperControls
{
    /// <summary>
    /// A ListView that paints double-buffered, so frequent row updates do not flicker.
    /// </summary>
    public class FlickerFreeListView : ListView
    {
        public FlickerFreeListView()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }
    }
}
