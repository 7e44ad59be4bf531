/*
 * Wraps one gadget window, recording whether it is shown and moving it onto or off the gadget
 * sidebar. EnableSidebar stacks the gadget below the lowest one already there and saves its
 * previous location. DisableSidebar, which Hide also calls, restores that location.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using OneBar_2.GUI;

namespace OneBar_2.Gadgets
{
    public enum GadgetState
    {
        Hidden,
        Started
    }

    public class GadgetHandler
    {
        private Point SidebarlessLocation;

        public GadgetHandler(Form Gadget, GadgetSidebar Sidebar)
        {
            AssignedGadget = Gadget;
            this.Sidebar = Sidebar;
            State = GadgetState.Hidden;
        }

        public Form AssignedGadget { get; private set; }

        public GadgetState State { get; private set; }

        public GadgetSidebar Sidebar { get; set; }

        public void InitializeAndShow()
        {
            Show();
        }

        public void SetAssignedGadgetLocation(Point Location)
        {
            // The point (-1, -1) leaves the gadget where it is.
            if (Location != new Point(-1, -1))
            {
                AssignedGadget.Location = Location;
            }
        }

        public void Show()
        {
            AssignedGadget.Show();
            State = GadgetState.Started;
        }

        public void Hide()
        {
            DisableSidebar();
            AssignedGadget.Hide();
            State = GadgetState.Hidden;
        }

        public void EnableSidebar()
        {
            if (State == GadgetState.Hidden || Sidebar.Gadgets.Contains(AssignedGadget))
            {
                return;
            }

            // Starts at the sidebar's top and moves below the lowest bottom edge. With the sidebar
            // at 21 and gadgets ending at 121 and 201, the new gadget goes to y 201.
            int Top = Sidebar.Top;
            foreach (Form f in Sidebar.Gadgets)
            {
                Top = Math.Max(Top, f.Bottom);
            }
            SidebarlessLocation = AssignedGadget.Location;
            Sidebar.Gadgets.Add(AssignedGadget);
            AssignedGadget.TopMost = true;
            AssignedGadget.Location = new Point(Sidebar.Left, Top);
            AssignedGadget.BringToFront();
        }

        public void DisableSidebar()
        {
            // Remove is false when the gadget is not on the sidebar, so the location is restored
            // only after EnableSidebar saved it.
            if (Sidebar != null && Sidebar.Gadgets.Remove(AssignedGadget))
            {
                AssignedGadget.TopMost = false;
                AssignedGadget.Location = SidebarlessLocation;
            }
        }

        public void DisposeAll()
        {
            AssignedGadget.Dispose();
        }
    }
}
