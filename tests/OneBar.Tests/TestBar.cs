/*
 * Shared fixture and driver for the OneBar tests. BarTest resets the five config files to base
 * contents before each test and disposes every open window after it. TestBar starts the bar, reads
 * its private fields by reflection, clicks menu items and dialog buttons, and pumps messages until
 * a condition holds or ten seconds pass. Parallel runs are turned off for the assembly because all
 * tests share one Config folder and one open-forms list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Timer = System.Windows.Forms.Timer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OneBar_2.Tests
{
    // Each test starts from the shipped settings, and closes every window it opened.
    public abstract class BarTest : IDisposable
    {
        protected BarTest()
        {
            // Base main settings: a color as signed ARGB, followed by three flag lines.
            TestBar.Config("OneBar_Main.ini", "-12566464", "1", "0", "0");
            // Written with no lines, so no panels or gadgets load unless a test names some.
            TestBar.Config("OneBar_Components.ini");
            TestBar.Config("OneBar_Gadgets.ini");
            TestBar.Config("OneBar_Gadgets_Config.ini");
            // Both section headers, with no entries under either.
            TestBar.Config("OneBar_Speech.ini", "[Standard]", "[Media]");
        }

        public void Dispose()
        {
            TestBar.CloseAll();
        }
    }

    // Starts OneBar as Program does, in the test's output folder, and works its menu and dialogs.
    public static class TestBar
    {
        /// <summary>
        /// Every bar started, kept so CloseAll can stop each one's FadeTimer.
        /// </summary>
        private static List<OneBar> Started = new List<OneBar>();

        public static void Config(string File, params string[] Lines)
        {
            // Files go under Config in the test's startup folder, where the bar reads them.
            System.IO.File.WriteAllLines(Path.Combine(Application.StartupPath, "Config", File), Lines);
        }

        public static string[] ReadConfig(string File)
        {
            return System.IO.File.ReadAllLines(Path.Combine(Application.StartupPath, "Config", File));
        }

        public static OneBar Start()
        {
            OneBar bar = new OneBar();
            Started.Add(bar);
            bar.Show();
            // Returns once the user-name label is filled, a sign that the bar's start-up has run,
            // or after 10 seconds.
            Pump(() => Field<Label>(bar, "UserNameLabel").Text == SystemInformation.UserName);
            return bar;
        }

        public static void CloseAll()
        {
            foreach (OneBar bar in Started)
            {
                // Each fade timer is stopped before the windows are disposed.
                Field<Timer>(bar, "FadeTimer").Stop();
            }
            Started.Clear();
            // Copied to an array first, because disposing a form removes it from OpenForms during
            // the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                f.Dispose();
            }
        }

        public static void Pump(Func<bool> Until)
        {
            Stopwatch w = Stopwatch.StartNew();
            // Returns quietly on timeout, leaving the caller's asserts to report the failure.
            while (!Until() && w.ElapsedMilliseconds < 10000)
            {
                // DoEvents lets timers, invokes and painting run on this thread between checks.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Field<T>(object o, string Name)
        {
            // Reads private instance fields only. With a wrong name, GetField returns null and the
            // call throws NullReferenceException.
            return (T)o.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static ToolStripMenuItem Item(OneBar bar, string Text)
        {
            // Searches only the top-level items of SettingsMenu, and First throws if no item has
            // exactly that text.
            return Field<ContextMenuStrip>(bar, "SettingsMenu").Items.OfType<ToolStripMenuItem>().First(i => i.Text == Text);
        }

        public static void Mouse(Control c, string Event)
        {
            // Calls the protected handler by name with a single left-button click at (5, 5).
            typeof(Control).GetMethod(Event, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        public static void Click(Form f, string Button)
        {
            f.Controls.OfType<Button>().First(b => b.Text == Button).PerformClick();
        }

        // Works the dialog titled Title once it is shown, from inside its modal loop.
        public static void WhenShown(string Title, Action<Form> Act)
        {
            // A WinForms timer ticks through the modal dialog's own message loop, so Act runs
            // while ShowDialog still blocks the caller.
            Timer t = new Timer();
            t.Interval = 100;
            t.Tick += delegate
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Text == Title && o.Visible);
                if (f != null)
                {
                    // Disposed before Act so the handler fires only once, even if Act opens
                    // another dialog.
                    t.Dispose();
                    Act(f);
                }
            };
            t.Start();
        }

        public static string[] Panels(OneBar bar)
        {
            // Only children named Component count, and their texts come back in control order.
            return Field<Panel>(bar, "ComponentsPanel").Controls.Cast<Control>().Where(c => c.Name == "Component").Select(c => c.Text).ToArray();
        }

        public static Form Gadget(OneBar bar, string Name)
        {
            // Matches the gadget by its form's title.
            return Field<IEnumerable<Gadgets.GadgetHandler>>(bar, "GadgetHandlers").First(g => g.AssignedGadget.Text == Name).AssignedGadget;
        }
    }
}
