/*
 * Tests the panel strip. OneBar_Components.ini names the panels loaded into ComponentsPanel, and
 * the Add/Remove dialog rewrites that file and reloads the strip. Assemblies whose types throw on
 * construction must raise error dialogs that name the file, and the scroll arrows shift the strip.
 * Panels are read back through TestBar.Panels as each child's text, for example "Media Player"
 * before any command arrives.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.CSharp;
using Xunit;

namespace OneBar_2.Tests
{
    public class PanelTests : BarTest
    {
        [Fact]
        public void StartShowsTheNamedPanelsRightAligned()
        {
            TestBar.Config("OneBar_Components.ini", "Media Player");
            OneBar bar = TestBar.Start();
            Panel shown = TestBar.Field<Panel>(bar, "ComponentsPanel");

            Assert.Equal(new[] { "Media Player" }, TestBar.Panels(bar));
            // The panel's right edge meets the strip's width, so panels are right-aligned inside
            // ComponentsPanel.
            Assert.Equal(shown.Width, shown.Controls["Component"].Right);
            // The strip ends somewhere between 78 pixels short of its parent's right edge and
            // flush with it.
            Assert.InRange(shown.Right, shown.Parent.Width - 78, shown.Parent.Width);
        }

        [Fact]
        public void AddRemovePanelsWritesTheChoiceAndReloadsTheBar()
        {
            TestBar.Config("OneBar_Components.ini", "Media Player", "Command Panel");
            OneBar bar = TestBar.Start();
            TestBar.WhenShown("Add/Remove Panels", f =>
            {
                CheckedListBox list = f.Controls.OfType<CheckedListBox>().First();
                // Both names in the file start out ticked.
                Assert.Equal(2, list.CheckedItems.Count);
                list.SetItemChecked(list.Items.IndexOf("Command Panel"), false);
                TestBar.Click(f, "OK");
            });
            TestBar.Item(bar, "Add/Remove Panels").PerformClick();

            Assert.Equal(new[] { "Media Player" }, TestBar.ReadConfig("OneBar_Components.ini"));
            // The strip reloads at once, without restarting the bar.
            Assert.Equal(new[] { "Media Player" }, TestBar.Panels(bar));
        }

        [Fact]
        public void APanelOrGadgetThatCannotBeCreatedNamesItsFile()
        {
            // Panels load from Components and gadgets from Components/Gadgets under the startup
            // folder.
            string panel = Path.Combine(Application.StartupPath, "Components", "Broken.dll");
            string gadget = Path.Combine(Application.StartupPath, "Components", "Gadgets", "Broken.dll");
            CompilerParameters p = new CompilerParameters();
            p.OutputAssembly = panel;
            // Compiles one assembly that has both a Component type and a Gadget type in the
            // namespaces the bar loads from, each throwing in its constructor, so both loaders
            // fail at creation.
            new CSharpCodeProvider().CompileAssemblyFromSource(p,
                "namespace OneBar.Components { public class Component { public Component() { throw new System.Exception(); } } }" +
                "namespace OneBar.Gadgets { public class Gadget { public Gadget() { throw new System.Exception(); } } }");
            // The same file is copied in as the broken gadget.
            File.Copy(panel, gadget);
            string panelError = null, gadgetError = null;
            try
            {
                // Both handlers are armed before Start, because the error dialogs appear modally
                // during start-up.
                TestBar.WhenShown("Panel Error", f => { panelError = f.Controls[0].Text; TestBar.Click(f, "OK"); });
                TestBar.WhenShown("Gadget Error", f => { gadgetError = f.Controls[0].Text; TestBar.Click(f, "OK"); });
                TestBar.Start();
            }
            finally
            {
                // Deleted in finally so that a failed start does not leave broken assemblies
                // behind for later tests.
                File.Delete(panel);
                File.Delete(gadget);
            }

            Assert.Contains("Broken.dll", panelError);
            Assert.Contains("Broken.dll", gadgetError);
        }

        [Fact]
        public void TheScrollArrowsMoveThePanels()
        {
            TestBar.Config("OneBar_Components.ini", "Media Player", "Command Panel");
            OneBar bar = TestBar.Start();
            Panel shown = TestBar.Field<Panel>(bar, "ComponentsPanel");
            int start = shown.Left;

            Scroll(bar, "RightScrollPanel", "RightTimer");
            int right = shown.Left;
            Scroll(bar, "LeftScrollPanel", "LeftTimer");

            // The right arrow moves the strip right, so Left grows; the left arrow then moves it
            // back.
            Assert.True(right > start);
            Assert.True(shown.Left < right);
        }

        /// <summary>
        /// Holds an arrow down for more than 300 ms of pumped messages and releases it. It then
        /// waits until the bar sets the named timer field to null, which marks the end of the
        /// scroll.
        /// </summary>
        private static void Scroll(OneBar bar, string Arrow, string TimerField)
        {
            Label arrow = TestBar.Field<Label>(bar, Arrow);
            TestBar.Mouse(arrow, "OnMouseDown");
            Stopwatch held = Stopwatch.StartNew();
            TestBar.Pump(() => held.ElapsedMilliseconds > 300);
            TestBar.Mouse(arrow, "OnMouseUp");
            // Pump gives up after 10 seconds, so a timer field that never clears cannot hang the
            // test.
            TestBar.Pump(() => TestBar.Field<Timer>(bar, TimerField) == null);
        }
    }
}
