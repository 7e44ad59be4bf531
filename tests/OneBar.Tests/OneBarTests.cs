/*
 * Tests the bar window through its settings menu: docking, color, tray hiding, the About box and
 * saving on Exit. OneBar_Main.ini holds four lines, the first an ARGB color written as a signed
 * integer. The Exit test expects the flags to go from 1,0,0 to 1,1,0 after the gadget sidebar was
 * shown.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace OneBar_2.Tests
{
    public class OneBarTests : BarTest
    {
        [Fact]
        public void StartDocksTheBarAtTheTopInTheSavedColorWithTheUserName()
        {
            // Teal has alpha 255, so ToArgb is negative and the color is stored as a signed
            // decimal string.
            TestBar.Config("OneBar_Main.ini", Color.Teal.ToArgb().ToString(), "1", "0", "0");
            OneBar bar = TestBar.Start();

            // Docked at the top: x=0 and y=0, the full primary-screen width, and a height of 21.
            Assert.Equal(new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, 21), bar.Bounds);
            Assert.Equal(Color.Teal.ToArgb(), bar.BackColor.ToArgb());
            Assert.Equal(SystemInformation.UserName, TestBar.Field<Label>(bar, "UserNameLabel").Text);
        }

        [Fact]
        public void ChangeColorPaintsTheBarInTheChosenColor()
        {
            OneBar bar = TestBar.Start();
            int before = bar.BackColor.ToArgb();
            TestBar.WhenShown("Color", f =>
            {
                // BaseColorControl is matched by type name rather than by type. Its child at index
                // 20 is one swatch, clicked through the protected OnClick.
                Control BaseColors = f.Controls.Cast<Control>().First(c => c.GetType().Name == "BaseColorControl");
                TestBar.Mouse(BaseColors.Controls[20], "OnClick");
                TestBar.Click(f, "OK");
            });
            TestBar.Item(bar, "Change Color").PerformClick();

            // Only a change is asserted, because the test does not fix the color of swatch 20.
            Assert.NotEqual(before, bar.BackColor.ToArgb());
            // The separator picture box is repainted in the bar's new color as well.
            Assert.Equal(bar.BackColor, TestBar.Field<PictureBox>(bar, "SeperatorPictureBox").BackColor);
        }

        [Fact]
        public void HideOneBarGoesToTheTrayAndShowOneBarDocksItAgain()
        {
            OneBar bar = TestBar.Start();
            // The tray icon is visible only while the bar is hidden.
            NotifyIcon tray = TestBar.Field<NotifyIcon>(bar, "notifyIcon1");

            TestBar.Item(bar, "Hide OneBar").PerformClick();
            Assert.False(bar.Visible);
            Assert.True(tray.Visible);

            TestBar.Item(bar, "Show OneBar").PerformClick();
            Assert.True(bar.Visible);
            Assert.False(tray.Visible);
            // Showing the bar again docks it to the same top rectangle it had at start.
            Assert.Equal(new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, 21), bar.Bounds);
        }

        [Fact]
        public void AboutShowsTheNameAndVersionAndCloses()
        {
            OneBar bar = TestBar.Start();
            string shown = null;
            TestBar.WhenShown("About OneBar", f =>
            {
                // The About box's first control carries its text.
                shown = f.Controls[0].Text;
                TestBar.Click(f, "OK");
            });
            TestBar.Item(bar, "About").PerformClick();

            Assert.Equal("OneBar 2.0", shown);
        }

        [Fact]
        public void ExitSavesEverySettingAndCloses()
        {
            TestBar.Config("OneBar_Components.ini", "Command Panel");
            TestBar.Config("OneBar_Gadgets.ini", "Gadget B");
            OneBar bar = TestBar.Start();
            // Set directly, so Exit has to save a color that differs from the base file's.
            bar.BackColor = Color.Olive;
            TestBar.Item(bar, "Show Gadget Sidebar").PerformClick();
            Form b = TestBar.Gadget(bar, "Gadget B");

            TestBar.Item(bar, "Exit").PerformClick();

            Assert.True(bar.IsDisposed);
            // The color is saved as signed ARGB, and the third line reads 1 because the sidebar
            // was shown.
            Assert.Equal(new[] { Color.Olive.ToArgb().ToString(), "1", "1", "0" }, TestBar.ReadConfig("OneBar_Main.ini"));
            Assert.Equal(new[] { "Command Panel" }, TestBar.ReadConfig("OneBar_Components.ini"));
            Assert.Equal(new[] { "Gadget B" }, TestBar.ReadConfig("OneBar_Gadgets.ini"));
            string[] places = TestBar.ReadConfig("OneBar_Gadgets_Config.ini");
            // A gadget's place is stored in the two lines after its section header. Here they must
            // match where Gadget B sat in the sidebar when Exit ran.
            int i = System.Array.IndexOf(places, "[Gadget B]");
            Assert.Equal(new[] { b.Left.ToString(), b.Top.ToString() }, places.Skip(i + 1).Take(2));
        }
    }
}
