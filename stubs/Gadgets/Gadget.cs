// Stand-in gadgets: OneBar's real gadgets are outside plug-ins. This file builds two of them,
// "Gadget A" (GadgetA.csproj) and "Gadget B" (GadgetB.csproj); each shows its name.
using System.Drawing;
using System.Windows.Forms;

namespace OneBar.Gadgets
{
    public class Gadget : Form
    {
        public Gadget()
        {
            Label l = new Label();
            l.Text = GadgetName;
            l.Dock = DockStyle.Fill;
            l.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(l);
            ClientSize = new Size(150, 60);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            Text = GadgetName;
        }

        public string GadgetName
        {
#if SECOND_GADGET
            get { return "Gadget B"; }
#else
            get { return "Gadget A"; }
#endif
        }
    }
}
