/*
 * Tests how OneBar shows gadgets from two config files: OneBar_Gadgets.ini names the gadgets to
 * show, and OneBar_Gadgets_Config.ini holds a bracketed section per gadget followed by its left
 * and top. Each test writes those files, starts the bar through TestBar, and checks gadget
 * visibility and location. The dialog test arms a WhenShown handler before it clicks the menu
 * item, because the dialog runs modally and the click does not return until it closes.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace OneBar_2.Tests
{
    public class GadgetTests : BarTest
    {
        [Fact]
        public void StartShowsTheNamedGadgetsAtTheirSavedPlaces()
        {
            TestBar.Config("OneBar_Gadgets.ini", "Gadget A");
            // The section line is followed by X then Y, so 120 and 240 come back as the window's
            // Location.
            TestBar.Config("OneBar_Gadgets_Config.ini", "[Gadget A]", "120", "240");
            OneBar bar = TestBar.Start();

            Assert.True(TestBar.Gadget(bar, "Gadget A").Visible);
            Assert.Equal(new Point(120, 240), TestBar.Gadget(bar, "Gadget A").Location);
            // Gadget B is still found among the bar's handlers, but since the list does not name
            // it, it stays hidden.
            Assert.False(TestBar.Gadget(bar, "Gadget B").Visible);
        }

        [Fact]
        public void AddRemoveGadgetsWritesTheChoiceAndShowsAndHidesToMatch()
        {
            TestBar.Config("OneBar_Gadgets.ini", "Gadget A");
            OneBar bar = TestBar.Start();
            // Armed before the click; the handler runs from inside the modal dialog's loop,
            // unticks A, ticks B and presses OK.
            TestBar.WhenShown("Add/Remove Gadgets", f =>
            {
                CheckedListBox list = f.Controls.OfType<CheckedListBox>().First();
                list.SetItemChecked(list.Items.IndexOf("Gadget A"), false);
                list.SetItemChecked(list.Items.IndexOf("Gadget B"), true);
                TestBar.Click(f, "OK");
            });
            TestBar.Item(bar, "Add/Remove Gadgets").PerformClick();

            Assert.Equal(new[] { "Gadget B" }, TestBar.ReadConfig("OneBar_Gadgets.ini"));
            Assert.False(TestBar.Gadget(bar, "Gadget A").Visible);
            Assert.True(TestBar.Gadget(bar, "Gadget B").Visible);
        }

        [Fact]
        public void TheSidebarHoldsTheShownGadgetsOneUnderAnotherAndGivesThemBack()
        {
            TestBar.Config("OneBar_Gadgets.ini", "Gadget A", "Gadget B");
            TestBar.Config("OneBar_Gadgets_Config.ini", "[Gadget A]", "100", "100", "[Gadget B]", "300", "300");
            OneBar bar = TestBar.Start();
            Form a = TestBar.Gadget(bar, "Gadget A"), b = TestBar.Gadget(bar, "Gadget B");

            TestBar.Item(bar, "Show Gadget Sidebar").PerformClick();
            Form sidebar = Application.OpenForms["GadgetSidebar"];
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            // The sidebar runs down the right edge of the screen from y=21, just below the
            // 21-pixel-high docked bar, to the screen bottom.
            Assert.Equal(Rectangle.FromLTRB(screen.Right - sidebar.Width, 21, screen.Right, screen.Bottom), sidebar.Bounds);
            // The test does not fix which gadget goes on top, so it takes the order from the
            // result.
            Form upper = a.Top < b.Top ? a : b, lower = a.Top < b.Top ? b : a;
            Assert.Equal(new Point(sidebar.Left, 21), upper.Location);
            // The gadgets are stacked with no gap: the lower one starts at the upper one's Bottom.
            Assert.Equal(new Point(sidebar.Left, upper.Bottom), lower.Location);

            TestBar.Item(bar, "Hide Gadget Sidebar").PerformClick();
            Assert.True(sidebar.IsDisposed);
            // Hiding the sidebar disposes it and puts each gadget back at its saved place.
            Assert.Equal(new Point(100, 100), a.Location);
            Assert.Equal(new Point(300, 300), b.Location);
        }
    }
}
