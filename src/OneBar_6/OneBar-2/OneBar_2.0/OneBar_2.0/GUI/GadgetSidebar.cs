/*
 * A borderless dark strip docked to the right edge of the primary screen, onto which GadgetHandler
 * stacks gadgets.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace OneBar_2.GUI
{
    public class GadgetSidebar : Form
    {
        // the gadgets on the strip, top to bottom
        public Collection<Form> Gadgets = new Collection<Form>();

        public GadgetSidebar()
        {
            InitializeComponent();
        }

        public void RefreshPosition(bool OneBarVisible)
        {
            // With OneBarVisible the strip starts 21 pixels down: a 1920x1080 screen and the
            // 160-wide form give bounds (1760, 21, 160, 1059).
            Rectangle s = Screen.PrimaryScreen.Bounds;
            int t = OneBarVisible ? 21 : 0;
            Bounds = new Rectangle(s.Right - Width, s.Top + t, Width, s.Height - t);
        }

        private void GadgetSidebar_Load(object sender, EventArgs e)
        {
            RefreshPosition(true);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GadgetSidebar
            // 
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.ClientSize = new Size(160, 400);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "GadgetSidebar";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Gadget Sidebar";
            this.Load += new EventHandler(this.GadgetSidebar_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
