// Stand-in for ShellLib's ApplicationDesktopToolbar, a wrapper of the Windows shell's app-bar
// that OneBar derives from. It only docks the window along an edge of the primary screen.
using System.Drawing;
using System.Windows.Forms;

namespace ShellLib
{
    public enum AppBarEdges
    {
        Left,
        Top,
        Right,
        Bottom,
        Float
    }

    public class ApplicationDesktopToolbar : Form
    {
        private AppBarEdges edge = AppBarEdges.Float;

        public AppBarEdges Edge
        {
            get { return edge; }
            set
            {
                edge = value;
                Rectangle s = Screen.PrimaryScreen.Bounds;
                if (value == AppBarEdges.Top || value == AppBarEdges.Bottom)
                {
                    Bounds = new Rectangle(s.Left, value == AppBarEdges.Top ? s.Top : s.Bottom - Height, s.Width, Height);
                }
                else if (value != AppBarEdges.Float)
                {
                    Bounds = new Rectangle(value == AppBarEdges.Left ? s.Left : s.Right - Width, s.Top, Width, s.Height);
                }
            }
        }
    }
}
