/*
 * Runs a bar docked along the top of the primary screen that loads plug-in controls and gadget
 * forms from assemblies in the Components folders and lays the controls out in a horizontally
 * scrollable strip. Setup runs from the Shown event. It positions the bar, reads OneBar_Main.ini,
 * fades in, wires the speech recognizer, then loads and places the controls and gadgets. Exit
 * writes the settings files back before fading out. Plug-ins are found by fixed type names and
 * reached only through reflected members such as ComponentName, GadgetName and methods prefixed
 * OneBar_. Opacity is set by blocking fade loops on show and hide, and by FadeTimer while the bar
 * is running.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;

using System.Windows.Forms;
using ShellLib;

using System.Threading;
using Timer = System.Windows.Forms.Timer;

using OneBar_2.Speech;
using OneBar_2.GUI;

using OneBar_2.Gadgets;

namespace OneBar_2
{
    /// <summary>
    /// Top-edge toolbar form. It builds on ApplicationDesktopToolbar and uses that class's Edge
    /// property to choose where it docks.
    /// </summary>
    public class OneBar : ApplicationDesktopToolbar
    {
        #region Designer Controls

        /// <summary>
        /// Owns SettingsMenu and notifyIcon1, which are both created with this container, so
        /// Dispose releases them together.
        /// </summary>
        private IContainer components = null;
        private ContextMenuStrip SettingsMenu;
        private ToolStripMenuItem changeColorToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem voiceCommandSettingsToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private Panel panel1;
        private Label UserNameLabel;
        private Panel ScrollPanel;
        private Label LeftScrollPanel;
        private Label RightScrollPanel;
        /// <summary>
        /// Holds the loaded components and the separator, and slides left and right inside
        /// ScrollPanel by changing its Left.
        /// </summary>
        private Panel ComponentsPanel;
        /// <summary>
        /// Docked to fill ComponentsPanel and kept behind the components, so its colour shows
        /// through the 2-pixel gaps between them; its BackColor follows the form's.
        /// </summary>
        private PictureBox SeperatorPictureBox;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripMenuItem toolStripMenuItem7;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem toolStripMenuItem9;
        /// <summary>
        /// Shown only while the bar is hidden to the tray; it shares SettingsMenu so the bar can be
        /// brought back.
        /// </summary>
        private NotifyIcon notifyIcon1;

        #endregion

        #region Private Variables

        /// <summary>
        /// Created with the form; Setup calls its Setup method and subscribes to its two events.
        /// </summary>
        private OneBarSpeechRecognizer SpeechRecognizer = new OneBarSpeechRecognizer();
        /// <summary>
        /// Components chosen for display, in load order; that order decides their right-to-left
        /// placement in InitializeComponents.
        /// </summary>
        private Collection<Control> Components = new Collection<Control>();
        /// <summary>
        /// Every gadget form that was created, whether or not it is shown; the choice is made
        /// later, per handler.
        /// </summary>
        private Collection<Form> Gadgets = new Collection<Form>();
        /// <summary>
        /// One handler per entry in Gadgets, built in InitializeGadgets; the save, reload and
        /// sidebar code all walk this list.
        /// </summary>
        private Collection<GadgetHandler> GadgetHandlers = new Collection<GadgetHandler>();
        /// <summary>
        /// Saved as the second line of OneBar_Main.ini.
        /// </summary>
        private bool EnableFade = true;
        /// <summary>
        /// Saved as the fourth line of OneBar_Main.ini; when true, Setup skips speech setup
        /// entirely.
        /// </summary>
        private bool DisableSpeechChecks = false;

        /// <summary>
        /// Null whenever the sidebar is hidden; SaveMainSettings writes whether it is null as the
        /// third settings line.
        /// </summary>
        private GadgetSidebar sidebar;

        /// <summary>
        /// For each direction, the timer is null when no scroll is running, the double holds the
        /// speed in pixels per tick, and the bool is true while the mouse button is held.
        /// </summary>
        private Timer RightTimer;
        private double RightScroll;
        private bool ScrollingRight;
        private Timer LeftTimer;
        private double LeftScroll;
        private bool ScrollingLeft;

        #endregion

        #region Private Controls

        private Timer FadeTimer = new Timer();

        #endregion

        /// <summary>
        /// Only builds the controls; all loading waits for Setup, which runs from the Shown event.
        /// </summary>
        public OneBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Releasing the components container also releases the menu and the tray icon it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Besides building the controls, this sets Opacity to 0 so the first FadeIn starts from
        /// invisible, and hooks Shown to start Setup. The order passed to
        /// SettingsMenu.Items.AddRange is the order of the menu items on screen.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OneBar));
            this.SettingsMenu = new ContextMenuStrip(this.components);
            this.changeColorToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripMenuItem2 = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripMenuItem6 = new ToolStripMenuItem();
            this.toolStripMenuItem7 = new ToolStripMenuItem();
            this.toolStripMenuItem8 = new ToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.voiceCommandSettingsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem4 = new ToolStripSeparator();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.panel1 = new Panel();
            this.UserNameLabel = new Label();
            this.ScrollPanel = new Panel();
            this.ComponentsPanel = new Panel();
            this.SeperatorPictureBox = new PictureBox();
            this.LeftScrollPanel = new Label();
            this.RightScrollPanel = new Label();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.toolStripMenuItem9 = new ToolStripMenuItem();
            this.toolStripMenuItem10 = new ToolStripSeparator();
            this.SettingsMenu.SuspendLayout();
            this.ScrollPanel.SuspendLayout();
            this.ComponentsPanel.SuspendLayout();
            ((ISupportInitialize)(this.SeperatorPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // SettingsMenu
            // 
            this.SettingsMenu.Items.AddRange(new ToolStripItem[] {
            this.changeColorToolStripMenuItem,
            this.toolStripSeparator2,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripSeparator3,
            this.toolStripMenuItem6,
            this.toolStripMenuItem7,
            this.toolStripMenuItem8,
            this.toolStripMenuItem10,
            this.toolStripMenuItem9,
            this.toolStripSeparator1,
            this.toolStripMenuItem5,
            this.voiceCommandSettingsToolStripMenuItem,
            this.toolStripMenuItem4,
            this.aboutToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.SettingsMenu.Name = "SettingsMenu";
            this.SettingsMenu.RenderMode = ToolStripRenderMode.System;
            this.SettingsMenu.Size = new Size(253, 298);
            // 
            // changeColorToolStripMenuItem
            // 
            this.changeColorToolStripMenuItem.Image = ((Image)(resources.GetObject("changeColorToolStripMenuItem.Image")));
            this.changeColorToolStripMenuItem.Name = "changeColorToolStripMenuItem";
            this.changeColorToolStripMenuItem.Size = new Size(252, 22);
            this.changeColorToolStripMenuItem.Text = "Change Color";
            this.changeColorToolStripMenuItem.Click += new EventHandler(this.changeColorToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(249, 6);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Image = ((Image)(resources.GetObject("toolStripMenuItem2.Image")));
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new Size(252, 22);
            this.toolStripMenuItem2.Text = "Add/Remove Panels";
            this.toolStripMenuItem2.Click += new EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Enabled = false;
            this.toolStripMenuItem3.Image = ((Image)(resources.GetObject("toolStripMenuItem3.Image")));
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new Size(252, 22);
            this.toolStripMenuItem3.Text = "Create Panel [In Development]";
            this.toolStripMenuItem3.Click += new EventHandler(this.toolStripMenuItem3_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(249, 6);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Image = ((Image)(resources.GetObject("toolStripMenuItem6.Image")));
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new Size(252, 22);
            this.toolStripMenuItem6.Text = "Add/Remove Gadgets";
            this.toolStripMenuItem6.Click += new EventHandler(this.toolStripMenuItem6_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Enabled = false;
            this.toolStripMenuItem7.Image = ((Image)(resources.GetObject("toolStripMenuItem7.Image")));
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new Size(252, 22);
            this.toolStripMenuItem7.Text = "Create Gadget [In Development]";
            this.toolStripMenuItem7.Click += new EventHandler(this.toolStripMenuItem7_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Image = ((Image)(resources.GetObject("toolStripMenuItem8.Image")));
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new Size(252, 22);
            this.toolStripMenuItem8.Text = "Show Gadget Sidebar";
            this.toolStripMenuItem8.Click += new EventHandler(this.toolStripMenuItem8_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Enabled = false;
            this.toolStripMenuItem5.Image = ((Image)(resources.GetObject("toolStripMenuItem5.Image")));
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new Size(252, 22);
            this.toolStripMenuItem5.Text = "Reminders [In Development]";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(249, 6);
            // 
            // voiceCommandSettingsToolStripMenuItem
            // 
            this.voiceCommandSettingsToolStripMenuItem.Image = ((Image)(resources.GetObject("voiceCommandSettingsToolStripMenuItem.Image")));
            this.voiceCommandSettingsToolStripMenuItem.Name = "voiceCommandSettingsToolStripMenuItem";
            this.voiceCommandSettingsToolStripMenuItem.Size = new Size(252, 22);
            this.voiceCommandSettingsToolStripMenuItem.Text = "Voice Command Settings";
            this.voiceCommandSettingsToolStripMenuItem.Click += new EventHandler(this.voiceCommandSettingsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new Size(249, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Image = ((Image)(resources.GetObject("aboutToolStripMenuItem.Image")));
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(252, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Image = ((Image)(resources.GetObject("exitToolStripMenuItem.Image")));
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(252, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.BackgroundImage = ((Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = ImageLayout.Center;
            this.panel1.Dock = DockStyle.Left;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(21, 63);
            this.panel1.TabIndex = 1;
            this.panel1.Click += new EventHandler(this.panel1_Click);
            // 
            // UserNameLabel
            // 
            this.UserNameLabel.BackColor = Color.Transparent;
            this.UserNameLabel.Dock = DockStyle.Left;
            this.UserNameLabel.Font = new Font("BankGothic Md BT", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.UserNameLabel.ForeColor = Color.White;
            this.UserNameLabel.Location = new Point(21, 0);
            this.UserNameLabel.Name = "UserNameLabel";
            this.UserNameLabel.Size = new Size(78, 63);
            this.UserNameLabel.TabIndex = 2;
            this.UserNameLabel.Text = "Loading...";
            this.UserNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ScrollPanel
            // 
            this.ScrollPanel.BackColor = Color.Transparent;
            this.ScrollPanel.Controls.Add(this.ComponentsPanel);
            this.ScrollPanel.Dock = DockStyle.Fill;
            this.ScrollPanel.Location = new Point(120, 0);
            this.ScrollPanel.Name = "ScrollPanel";
            this.ScrollPanel.Size = new Size(557, 63);
            this.ScrollPanel.TabIndex = 3;
            // 
            // ComponentsPanel
            // 
            this.ComponentsPanel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom)));
            this.ComponentsPanel.BackColor = Color.Transparent;
            this.ComponentsPanel.Controls.Add(this.SeperatorPictureBox);
            this.ComponentsPanel.Location = new Point(510, 0);
            this.ComponentsPanel.Name = "ComponentsPanel";
            this.ComponentsPanel.Size = new Size(0, 63);
            this.ComponentsPanel.TabIndex = 4;
            // 
            // SeperatorPictureBox
            // 
            this.SeperatorPictureBox.BackgroundImage = ((Image)(resources.GetObject("SeperatorPictureBox.BackgroundImage")));
            this.SeperatorPictureBox.Dock = DockStyle.Fill;
            this.SeperatorPictureBox.Location = new Point(0, 0);
            this.SeperatorPictureBox.Name = "SeperatorPictureBox";
            this.SeperatorPictureBox.Size = new Size(0, 63);
            this.SeperatorPictureBox.TabIndex = 0;
            this.SeperatorPictureBox.TabStop = false;
            // 
            // LeftScrollPanel
            // 
            this.LeftScrollPanel.BackColor = Color.Transparent;
            this.LeftScrollPanel.Dock = DockStyle.Left;
            this.LeftScrollPanel.Font = new Font("BankGothic Md BT", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.LeftScrollPanel.ForeColor = Color.White;
            this.LeftScrollPanel.Location = new Point(99, 0);
            this.LeftScrollPanel.Name = "LeftScrollPanel";
            this.LeftScrollPanel.Size = new Size(21, 63);
            this.LeftScrollPanel.TabIndex = 4;
            this.LeftScrollPanel.Text = "<";
            this.LeftScrollPanel.TextAlign = ContentAlignment.MiddleCenter;
            this.LeftScrollPanel.MouseLeave += new EventHandler(this.LeftScrollPanel_MouseLeave);
            this.LeftScrollPanel.MouseMove += new MouseEventHandler(this.LeftScrollPanel_MouseMove);
            this.LeftScrollPanel.MouseDown += new MouseEventHandler(this.LeftScrollPanel_MouseDown);
            this.LeftScrollPanel.MouseUp += new MouseEventHandler(this.LeftScrollPanel_MouseUp);
            // 
            // RightScrollPanel
            // 
            this.RightScrollPanel.BackColor = Color.Transparent;
            this.RightScrollPanel.Dock = DockStyle.Right;
            this.RightScrollPanel.Font = new Font("BankGothic Md BT", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.RightScrollPanel.ForeColor = Color.White;
            this.RightScrollPanel.Location = new Point(677, 0);
            this.RightScrollPanel.Name = "RightScrollPanel";
            this.RightScrollPanel.Size = new Size(21, 63);
            this.RightScrollPanel.TabIndex = 5;
            this.RightScrollPanel.Text = ">";
            this.RightScrollPanel.TextAlign = ContentAlignment.MiddleCenter;
            this.RightScrollPanel.MouseLeave += new EventHandler(this.RightScrollPanel_MouseLeave);
            this.RightScrollPanel.MouseMove += new MouseEventHandler(this.RightScrollPanel_MouseMove);
            this.RightScrollPanel.MouseDown += new MouseEventHandler(this.RightScrollPanel_MouseDown);
            this.RightScrollPanel.MouseUp += new MouseEventHandler(this.RightScrollPanel_MouseUp);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.SettingsMenu;
            this.notifyIcon1.Icon = ((Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "OneBar [Hidden Mode]";
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Image = ((Image)(resources.GetObject("toolStripMenuItem9.Image")));
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new Size(252, 22);
            this.toolStripMenuItem9.Text = "Hide OneBar";
            this.toolStripMenuItem9.Click += new EventHandler(this.toolStripMenuItem9_Click);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new Size(249, 6);
            // 
            // OneBar
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new Size(698, 63);
            this.Controls.Add(this.ScrollPanel);
            this.Controls.Add(this.RightScrollPanel);
            this.Controls.Add(this.LeftScrollPanel);
            this.Controls.Add(this.UserNameLabel);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "OneBar";
            this.Opacity = 0D;
            this.ShowInTaskbar = false;
            this.Text = "Form1";
            this.Shown += new EventHandler(this.OneBar_Shown);
            this.SettingsMenu.ResumeLayout(false);
            this.ScrollPanel.ResumeLayout(false);
            this.ComponentsPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.SeperatorPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private void OneBar_Shown(object sender, EventArgs e)
        {
            Setup();
        }

        private void Setup()
        {
            #region Application Position Control

            // This sequence of height, offscreen top, Edge and full screen width is repeated when
            // the bar is restored from the tray.
            Height = 21;
            Top = -21;
            Edge = AppBarEdges.Top;
            Width = Screen.PrimaryScreen.Bounds.Width;

            #endregion

            Show();

            // Must run before InitializeGadgets, because the third settings line may create the
            // sidebar that every gadget handler receives.
            LoadMainSettings();

            // Lets pending paint messages run so the bar is drawn before FadeIn blocks the UI
            // thread.
            Application.DoEvents();

            FadeIn();

            UserNameLabel.Text = "Loading...";

            #region Voice Recognition Checks

            if (!DisableSpeechChecks)
            {
                try
                {
                    UserNameLabel.Refresh();

                    SpeechRecognizer.Setup();
                    SpeechRecognizer.StandardSpeechCommandRecognized += new OneBarSpeechRecognizer.StandardSpeechCommandRecognizedEventHandler(SpeechRecognizer_StandardSpeechCommandRecognized);
                    SpeechRecognizer.MediaSpeechCommandRecognized += new OneBarSpeechRecognizer.MediaSpeechCommandRecognizedEventHandler(SpeechRecognizer_MediaSpeechCommandRecognized);
                }
                catch (Exception ex)
                {
                    // Only this message text leads to the dialog whose checkbox can turn off
                    // future speech checks. Any other error just shows its message. Both paths
                    // disable the voice settings item.
                    if (ex.Message.ToLower().Contains("speech recognition is not available on this system"))
                    {
                        using (NoSpeechMessage ns = new NoSpeechMessage())
                        {
                            ns.ShowDialog();
                            DisableSpeechChecks = ns.NoSpeechCheckBox.Checked;
                        }
                    }
                    else
                    {
                        using (SpeechErrorMessage s = new SpeechErrorMessage(ex.Message))
                        {
                            s.ShowDialog();
                        }
                    }

                    voiceCommandSettingsToolStripMenuItem.Enabled = false;
                    voiceCommandSettingsToolStripMenuItem.Text = "(Speech Unavailable)";
                }
            }
            else
            {
                voiceCommandSettingsToolStripMenuItem.Enabled = false;
                voiceCommandSettingsToolStripMenuItem.Text = "(Speech Unavailable)";
            }

            #endregion

            // Components are loaded and placed before gadgets. InitializeComponents needs
            // Components filled by LoadComponents first.
            LoadComponents();
            InitializeComponents();

            LoadGadgets();
            InitializeGadgets();

            UserNameLabel.Text = "";
            UserNameLabel.Refresh();

            #region Events

            // Started only after the blocking FadeIn and setup are done; each 10 ms tick moves
            // opacity by 0.01.
            FadeTimer.Tick += FadeTimer_Tick;
            FadeTimer.Interval = 10;
            FadeTimer.Start();

            #endregion

            #region Seperator Controls

            SeperatorPictureBox.BackColor = this.BackColor;

            #endregion

            #region User Name Label Control

            // Turning AutoSize on measures the user name's natural width. That width is then fixed
            // with 5 pixels of padding, so later layout does not resize the label.
            UserNameLabel.Text = SystemInformation.UserName;
            UserNameLabel.AutoSize = true;
            int w = UserNameLabel.Width;
            UserNameLabel.AutoSize = false;
            UserNameLabel.Width = w + 5;

            #endregion
        }

        /// <summary>
        /// Blocks the UI thread, lowering opacity by 0.04 every 10 ms; from 0.75 it takes about 19
        /// steps.
        /// </summary>
        private void FadeOut()
        {
            while (this.Opacity > 0)
            {
                this.Opacity -= 0.04;
                Update();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The loop stops once opacity reaches 0.75. From 0 that takes roughly 19 steps of 0.04,
        /// with a repaint and a 10 ms sleep after each.
        /// </summary>
        private void FadeIn()
        {
            while (this.Opacity < 0.75)
            {
                this.Opacity += 0.04;
                Update();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Order matters here. SaveComponentSettings reads the names from ComponentsPanel, so it
        /// must run before UnloadComponents empties the panel. SaveMainSettings records whether the
        /// sidebar exists before it is closed.
        /// </summary>
        private void Exit()
        {
            UserNameLabel.Width = 78;
            UserNameLabel.Text = "Closing...";
            UserNameLabel.Refresh();

            SaveMainSettings();
            SaveComponentSettings();
            UnloadComponents();
            SaveGadgetSettings();
            SaveGadgetStartupLocations();

            if (sidebar != null)
            {
                sidebar.Close();
            }

            FadeOut();
        }

        /// <summary>
        /// Only components whose ComponentName is exactly "Media Player" are passed the recognized
        /// media path.
        /// </summary>
        private void SpeechRecognizer_MediaSpeechCommandRecognized(string MediaPath, string Speech)
        {
            foreach (Control c in Components)
            {
                if (GetComponentName(c) == "Media Player")
                {
                    c.GetType().InvokeMember("OneBar_MediaCommandRecognized", BindingFlags.InvokeMethod, null, c, new object[] { MediaPath });
                }
            }
        }

        private void SpeechRecognizer_StandardSpeechCommandRecognized(string Command, string Speech)
        {
            NotifyComponentsOfRecognizedStandardCommand(Command, Speech);
        }

        #region Settings Functions

        /// <summary>
        /// Overwrites the file with four lines: the ARGB colour as a signed int, then 0 or 1 for
        /// fade, sidebar shown and speech checks disabled. For example, the default colour 64,64,64
        /// is written as -12566464, which is 0xFF404040 read as signed.
        /// </summary>
        private void SaveMainSettings()
        {
            StreamWriter sw = new StreamWriter(Application.StartupPath + "\\Config\\OneBar_Main.ini");
            sw.WriteLine(BackColor.ToArgb().ToString());
            sw.WriteLine(Convert.ToInt16(EnableFade).ToString());
            sw.WriteLine(Convert.ToInt16(sidebar != null).ToString());
            sw.WriteLine(Convert.ToInt16(DisableSpeechChecks).ToString());

            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// Reads the lines in the same order SaveMainSettings writes them. A missing first line
        /// makes int.Parse throw. A missing later line reads as null, which Convert.ToInt16 turns
        /// into 0, meaning false.
        /// </summary>
        private void LoadMainSettings()
        {
            StreamReader sr = new StreamReader(Application.StartupPath + "\\Config\\OneBar_Main.ini");
            BackColor = Color.FromArgb(int.Parse(sr.ReadLine()));
            EnableFade = Convert.ToBoolean(Convert.ToInt16(sr.ReadLine()));

            if (Convert.ToBoolean(Convert.ToInt16(sr.ReadLine())))
            {
                // Retitling this item makes the sidebar toggle start in its hide branch, matching
                // the sidebar created here.
                toolStripMenuItem8.Text = "Hide Gadget Sidebar";

                sidebar = new GadgetSidebar();
                sidebar.Show();
            }

            DisableSpeechChecks = Convert.ToBoolean(Convert.ToInt16(sr.ReadLine()));
            sr.Close();
            sr.Dispose();
        }

        /// <summary>
        /// Only controls whose Name is exactly "Component" are written, one name per line; the
        /// separator picture box is skipped because its Name differs.
        /// </summary>
        private void SaveComponentSettings()
        {
            StreamWriter sw = new StreamWriter(Application.StartupPath + "\\Config\\OneBar_Components.ini");
            foreach(Control c in ComponentsPanel.Controls)
            {
                if (c.Name == "Component")
                {
                    sw.WriteLine(GetComponentName(c));
                }
            }
            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// Reads the whole file again on each call and checks for the name anywhere in its text.
        /// For example, a component named "Media" would match a line "Media Player".
        /// </summary>
        private bool IsComponentToBeShown(Control OneBarComponent)
        {
            StreamReader sr = new StreamReader(Application.StartupPath + "\\Config\\OneBar_Components.ini");
            string c = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            if (c.Contains(GetComponentName(OneBarComponent)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only gadgets whose handler state is Started are listed, so hidden gadgets stay hidden on
        /// the next start.
        /// </summary>
        private void SaveGadgetSettings()
        {
            StreamWriter sw = new StreamWriter(Application.StartupPath + "\\Config\\OneBar_Gadgets.ini");
            foreach (GadgetHandler gh in GadgetHandlers)
            {
                if (gh.State == GadgetState.Started)
                {
                    sw.WriteLine(GetGadgetName(gh.AssignedGadget));
                }
            }
            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// Scans for a "[name]" header line, then parses the next two lines as X and Y. If no
        /// header matches, it returns (-1, -1).
        /// </summary>
        private Point GetGadgetStartupLocation(Form OneBarGadget)
        {
            StreamReader sr = new StreamReader(Application.StartupPath + "\\Config\\OneBar_Gadgets_Config.ini");
            while (!sr.EndOfStream)
            {
                string c = sr.ReadLine();
                if (c == "[" + GetGadgetName(OneBarGadget) + "]")
                {
                    Point p = new Point(int.Parse(sr.ReadLine()), int.Parse(sr.ReadLine()));
                    sr.Close();
                    sr.Dispose();
                    return p;
                }
            }
            sr.Close();
            sr.Dispose();
            return new Point(-1, -1);
        }


        /// <summary>
        /// Writes every handler's gadget, shown or hidden, as three lines: a "[name]" header, Left,
        /// then Top. GetGadgetStartupLocation reads this layout.
        /// </summary>
        private void SaveGadgetStartupLocations()
        {
            StreamWriter sw = new StreamWriter(Application.StartupPath + "\\Config\\OneBar_Gadgets_Config.ini");
            foreach (GadgetHandler gadgetHandler in GadgetHandlers)
            {
                sw.WriteLine("[" + GetGadgetName(gadgetHandler.AssignedGadget) + "]");
                sw.WriteLine(gadgetHandler.AssignedGadget.Left.ToString());
                sw.WriteLine(gadgetHandler.AssignedGadget.Top.ToString());
            }
            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// Same whole-file substring test as IsComponentToBeShown, applied to OneBar_Gadgets.ini.
        /// </summary>
        private bool IsGadgetToBeShown(Form OneBarGadget)
        {
            StreamReader sr = new StreamReader(Application.StartupPath + "\\Config\\OneBar_Gadgets.ini");
            string c = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            if (c.Contains(GetGadgetName(OneBarGadget)))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region OneBar Component Functions

        /// <summary>
        /// Reads the public ComponentName property by reflection, since components are only known
        /// as Control.
        /// </summary>
        private string GetComponentName(Control Component)
        {
            return (string)Component.GetType().GetProperty("ComponentName").GetValue(Component, null);
        }

        /// <summary>
        /// Called when a scroll timer is created; RequestComponentRepaintResume is called when that
        /// timer stops, so the two calls come in pairs.
        /// </summary>
        private void RequestComponentRepaintHalt()
        {
            foreach (Control c in Components)
            {
                c.GetType().InvokeMember("OneBar_RequestComponentRepaintHalt", BindingFlags.InvokeMethod, null, c, null);
            }
        }

        private void RequestComponentRepaintResume()
        {
            foreach (Control c in Components)
            {
                c.GetType().InvokeMember("OneBar_RequestComponentRepaintResume", BindingFlags.InvokeMethod, null, c, null);
            }
        }

        private void NotifyComponentsOfRecognizedStandardCommand(string CommandName, string SpokenText)
        {
            foreach (Control c in Components)
            {
                // The string array is passed where an object array is expected, supplying the
                // command name and the spoken text as two arguments.
                c.GetType().InvokeMember("OneBar_StandardSpeechCommandRecognized", BindingFlags.InvokeMethod, null, c, new string[] { CommandName, SpokenText });
            }
        }

        private void UnloadComponents()
        {
            // Clearing the panel also removes the separator, so it is added back before the list
            // is emptied.
            ComponentsPanel.Controls.Clear();
            ComponentsPanel.Controls.Add(SeperatorPictureBox);
            Components.Clear();
        }

        /// <summary>
        /// Every file in the folder is loaded. Only assemblies that define
        /// OneBar.Components.Component are instantiated, and only instances whose name is listed in
        /// the settings file are kept. If creating or testing an instance throws, a dialog names
        /// the file.
        /// </summary>
        private void LoadComponents()
        {
            string CompPath = Application.StartupPath + "\\Components";
            foreach (string ComponentFile in Directory.GetFiles(CompPath)) 
            {
                Assembly ComponentAssembly = Assembly.LoadFile(ComponentFile);
                if (ComponentAssembly.GetType("OneBar.Components.Component", false) != null)
                {
                    try
                    {
                        Control cp = ComponentAssembly.CreateInstance("OneBar.Components.Component") as Control;
                        if (IsComponentToBeShown(cp))
                        {
                            Components.Add(cp);
                        }
                        else
                        {
                            cp = null;
                        }
                    }
                    catch (Exception)
                    {
                        ControlStartupErrorMessage c = new ControlStartupErrorMessage(new FileInfo(ComponentFile).Name);
                        c.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Places components right to left in load order, with 2-pixel gaps. With widths 100 and
        /// 60, the panel is 102 + 62 = 164 wide, the first component sits at Left 64 and the second
        /// at Left 2. Aligning the panel's right edge with ScrollPanel's then shows the first
        /// component at the far right.
        /// </summary>
        private void InitializeComponents()
        {
            int panelWidth = 0;
            int rightOffset = 0;
            foreach (Control c in Components)
            {
                panelWidth += (c.Width + 2);
            }
            ComponentsPanel.Width = panelWidth;
            
            foreach (Control c in Components)
            {
                rightOffset += c.Width;
                c.Left = ComponentsPanel.Width - rightOffset;
                rightOffset += 2;
                // Each component takes the form's current height.
                c.Height = Height;
                c.BackColor = Color.Transparent;
                ComponentsPanel.Controls.Add(c);
            }
            SeperatorPictureBox.SendToBack();
            ComponentsPanel.Left = ScrollPanel.Width - ComponentsPanel.Width;
        }

        #endregion

        #region Gadget Functions

        /// <summary>
        /// Reads the public GadgetName property by reflection.
        /// </summary>
        private string GetGadgetName(Form Gadget)
        {
            return (string)Gadget.GetType().GetProperty("GadgetName").GetValue(Gadget, null);
        }

        /// <summary>
        /// Hides and disposes every handler, then empties both gadget lists.
        /// </summary>
        private void UnloadGadgets()
        {
            foreach (GadgetHandler gh in GadgetHandlers)
            {
                gh.Hide();
                gh.DisposeAll();
            }
            GadgetHandlers.Clear();
            Gadgets.Clear();
        }

        /// <summary>
        /// Shows hidden gadgets that are now listed in OneBar_Gadgets.ini and hides started ones
        /// that are no longer listed. The file is read up to twice per handler, and a handler in
        /// any other state is left as it is.
        /// </summary>
        private void ReloadActiveGadgets()
        {
            foreach (GadgetHandler gh in GadgetHandlers)
            {
                if (IsGadgetToBeShown(gh.AssignedGadget) && gh.State == GadgetState.Hidden)
                {
                    gh.Show();

                    if (sidebar != null)
                    {
                        gh.EnableSidebar();
                    }
                }
                else if (!IsGadgetToBeShown(gh.AssignedGadget) && gh.State == GadgetState.Started)
                {
                    gh.Hide();
                }
            }
        }

        /// <summary>
        /// Unlike components, every gadget that is created is kept here. InitializeGadgets decides
        /// which ones to show.
        /// </summary>
        private void LoadGadgets()
        {
            string GadgetPath = Application.StartupPath + "\\Components\\Gadgets";
            foreach (string GadgetFile in Directory.GetFiles(GadgetPath))
            {
                Assembly GadgetAssembly = Assembly.LoadFile(GadgetFile);
                if (GadgetAssembly.GetType("OneBar.Gadgets.Gadget", false) != null)
                {
                    try
                    {
                        Form g = GadgetAssembly.CreateInstance("OneBar.Gadgets.Gadget") as Form;
                        Gadgets.Add(g);
                    }
                    catch (Exception)
                    {
                        GadgetStartupErrorMessage e = new GadgetStartupErrorMessage(new FileInfo(GadgetFile).Name);
                        e.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Every gadget gets a handler holding the current sidebar, which may be null. Only gadgets
        /// listed in the settings file are shown.
        /// </summary>
        private void InitializeGadgets()
        {
            foreach (Form g in Gadgets)
            {
                GadgetHandler gh = new GadgetHandler(g, sidebar);
                GadgetHandlers.Add(gh);

                if (IsGadgetToBeShown(g))
                {
                    // Manual placement is set before showing. The saved location is read first and
                    // applied after InitializeAndShow.
                    g.StartPosition = FormStartPosition.Manual;
                    Point p = GetGadgetStartupLocation(g);
                    gh.InitializeAndShow();
                    gh.SetAssignedGadgetLocation(p);
                    if (sidebar != null)
                    {
                        gh.EnableSidebar();
                    }
                }
            }
        }

        #endregion

        #region OneBarComponent Panel Scrolling

        /// <summary>
        /// Turns the arrow red on hover unless the left button is down; during a press MouseDown
        /// has already set Firebrick.
        /// </summary>
        private void RightScrollPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                RightScrollPanel.ForeColor = Color.Red;
        }

        /// <summary>
        /// While the button is held, the speed rises by 2 per tick: 0, 2, up to 16, where it stays.
        /// The panel moves by the integer part of the speed before each update. After release the
        /// speed falls by 0.5 per tick, so from 16 it needs 32 ticks; a speed of 0.5 truncates to
        /// no movement. At 0 the timer is stopped, discarded and nulled, and repainting resumes.
        /// </summary>
        private void RightTimer_Tick(object sender, EventArgs e)
        {
            ComponentsPanel.Left += (int)RightScroll;

            if (!ScrollingRight && RightScroll > 0)
            {
                RightScroll -= 0.5;
            }
            else if (ScrollingRight && RightScroll < 15)
            {
                RightScroll += 2;
            }
            else if (!ScrollingRight && RightScroll <= 0)
            {
                RightTimer.Stop();
                RightTimer.Dispose();
                RightTimer = null;
                RightScroll = 0;
                RequestComponentRepaintResume();
            }

        }

        private void LeftScrollPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                LeftScrollPanel.ForeColor = Color.Red;
        }

        /// <summary>
        /// Mirror of RightTimer_Tick, with the same speed rules, but it moves the panel left.
        /// </summary>
        private void LeftTimer_Tick(object sender, EventArgs e)
        {
            ComponentsPanel.Left -= (int)LeftScroll;

            if (!ScrollingLeft && LeftScroll > 0)
            {
                LeftScroll -= 0.5;
            }
            else if (ScrollingLeft && LeftScroll < 15)
            {
                LeftScroll += 2;
            }
            else if (!ScrollingLeft && LeftScroll <= 0)
            {
                LeftTimer.Stop();
                LeftTimer.Dispose();
                LeftTimer = null;
                LeftScroll = 0;
                RequestComponentRepaintResume();
            }
        }

        private void LeftScrollPanel_MouseLeave(object sender, EventArgs e)
        {
            LeftScrollPanel.ForeColor = Color.White;
        }

        private void RightScrollPanel_MouseLeave(object sender, EventArgs e)
        {
            RightScrollPanel.ForeColor = Color.White;
        }

        /// <summary>
        /// A new timer is created only if none exists. A press during deceleration reuses the
        /// running timer, so the halt request is not repeated. An Interval of 1 asks for ticks as
        /// fast as the Windows Forms timer allows.
        /// </summary>
        private void LeftScrollPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (LeftTimer == null)
            {
                LeftTimer = new Timer();
                LeftTimer.Tick += LeftTimer_Tick;
                LeftTimer.Interval = 1;
                RequestComponentRepaintHalt();
                LeftTimer.Start();
            }
            LeftScrollPanel.ForeColor = Color.Firebrick;
            ScrollingLeft = true;
        }

        /// <summary>
        /// Releasing only clears the flag; the tick handler then slows the scroll down and stops
        /// the timer itself.
        /// </summary>
        private void LeftScrollPanel_MouseUp(object sender, MouseEventArgs e)
        {
            ScrollingLeft = false;
            LeftScrollPanel.ForeColor = Color.Red;
        }

        private void RightScrollPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (RightTimer == null)
            {
                RightTimer = new Timer();
                RightTimer.Tick += RightTimer_Tick;
                RightTimer.Interval = 1;
                RequestComponentRepaintHalt();
                RightTimer.Start();
            }
            RightScrollPanel.ForeColor = Color.Firebrick;
            ScrollingRight = true;
        }

        private void RightScrollPanel_MouseUp(object sender, MouseEventArgs e)
        {
            ScrollingRight = false;
            RightScrollPanel.ForeColor = Color.Red;
        }

        #endregion

        /// <summary>
        /// Because &amp;&amp; binds before ||, an open SettingsMenu brightens the bar wherever the
        /// cursor is. Otherwise the bar brightens while the cursor is within the top 22 pixels and
        /// opacity is below 0.99, and dims back to 0.75 once the cursor is lower. The 0.24 gap
        /// takes about 24 ticks.
        /// </summary>
        private void FadeTimer_Tick(object sender, EventArgs e)
        {
            if (Cursor.Position.Y < 22 && Opacity < 0.99 || SettingsMenu.Visible)
            {
                Opacity += 0.01;
            }
            else if (Cursor.Position.Y >= 22 && Opacity > 0.75)
            {
                Opacity -= 0.01;
            }
        }

        #region Click Events

        private void panel1_Click(object sender, EventArgs e)
        {
            // Opens the menu at screen point (0, 22), just below the 21-pixel bar.
            SettingsMenu.Show(new Point(0, 22));
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About a = new About();
            a.ShowDialog();
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            ComponentSelectForm c = new ComponentSelectForm();
            c.ShowDialog();
            // After the dialog closes, components are rebuilt from scratch. LoadComponents reloads
            // the assemblies and reads the component list again.
            UnloadComponents();
            LoadComponents();
            InitializeComponents();
        }

        private void changeColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog starts with the current colour. If it is cancelled, Color keeps that
            // value, so BackColor ends up unchanged.
            ColorDialog c = new ColorDialog();
            c.Color = BackColor;
            c.ShowDialog();
            BackColor = c.Color;
            SeperatorPictureBox.BackColor = c.Color;
        }

        private void toolStripMenuItem7_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem6_Click(object sender, EventArgs e)
        {
            // After the dialog, ReloadActiveGadgets brings shown and hidden gadgets in line with
            // OneBar_Gadgets.ini.
            GadgetSelectForm g = new GadgetSelectForm();
            g.ShowDialog();
            ReloadActiveGadgets();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Exit saves settings and fades out before the form closes.
            Exit();
            Close();
        }

        private void toolStripMenuItem3_Click(object sender, EventArgs e)
        {
        }

        private void voiceCommandSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Polls the started process once a second and repaints between polls, blocking other
            // input until it exits. Then the recognizer reloads its configuration.
            Process p = Process.Start(Application.StartupPath + "\\OneBarSpeechConfiguration.exe");
            while (!p.HasExited)
            {
                Thread.Sleep(1000);
                Refresh();
            }
            SpeechRecognizer.ReLoad();
        }


        private void toolStripMenuItem8_Click(object sender, EventArgs e)
        {
            // The item's text serves as the sidebar's shown or hidden state.
            if (toolStripMenuItem8.Text == "Show Gadget Sidebar")
            {
                toolStripMenuItem8.Text = "Hide Gadget Sidebar";

                sidebar = new GadgetSidebar();
                sidebar.Show();
                sidebar.RefreshPosition(Visible);

                // Each handler receives the new sidebar before EnableSidebar is called on it.
                foreach (GadgetHandler gh in GadgetHandlers)
                {
                    gh.Sidebar = sidebar;
                    gh.EnableSidebar();
                }
            }
            else
            {
                toolStripMenuItem8.Text = "Show Gadget Sidebar";

                // Handlers are detached and have their sidebar disabled before it is closed,
                // disposed and nulled.
                foreach (GadgetHandler gh in GadgetHandlers)
                {
                    gh.DisableSidebar();
                    gh.Sidebar = null;
                }

                sidebar.Close();
                sidebar.Dispose();
                sidebar = null;
            }
        }

        private void toolStripMenuItem9_Click(object sender, EventArgs e)
        {
            // The item's text serves as the state. Hiding fades out, hides the form, sets Edge to
            // Float and shows the tray icon with a balloon that has a 1000 ms timeout.
            if (toolStripMenuItem9.Text == "Hide OneBar")
            {
                toolStripMenuItem9.Text = "Show OneBar";
                FadeOut();
                Hide();
                Edge = AppBarEdges.Float;
                notifyIcon1.Visible = true;
                notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
                notifyIcon1.BalloonTipTitle = "Hidden";
                notifyIcon1.BalloonTipText = "OneBar has been hidden to the tray. You can show it again from this icon's menu.";
                notifyIcon1.ShowBalloonTip(1000);

                if (sidebar != null)
                {
                    // Visible is false after Hide, so the sidebar is told the bar is gone.
                    sidebar.RefreshPosition(Visible);
                }
            }
            else
            {
                toolStripMenuItem9.Text = "Hide OneBar";
                // Opacity is reset to 0 so that FadeIn below starts from invisible, as it does in
                // Setup.
                Opacity = 0;
                Height = 21;
                Top = -21;
                Edge = AppBarEdges.Top;
                Width = Screen.PrimaryScreen.Bounds.Width;

                Show();

                FadeIn();
                notifyIcon1.Visible = false;

                if (sidebar != null)
                {
                    sidebar.RefreshPosition(Visible);
                }
            }
        }

        #endregion
    }
}
