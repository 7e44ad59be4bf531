/*
 * Lets the user tick which plugins in a folder to enable, and saves the ticked names to a settings
 * file. The constructor reads the settings text and loads every file in the folder as an assembly.
 * For each assembly that defines the given type, it creates a throwaway instance to read its
 * display name by reflection. The OK button overwrites the settings file with one ticked name per
 * line and closes the form.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace OneBar_2.GUI
{
    public class ComponentSelectForm : Form
    {
        private CheckedListBox ComponentList;
        private Button OkButton;
        private string SettingsFile;

        public ComponentSelectForm()
            : this("Add/Remove Panels", "\\Components", "OneBar.Components.Component", "ComponentName", "\\Config\\OneBar_Components.ini")
        {
        }

        /// <summary>
        /// Folder and Settings are appended to the startup path, so each must begin with a
        /// backslash.
        /// </summary>
        protected ComponentSelectForm(string Title, string Folder, string TypeName, string NameProperty, string Settings)
        {
            InitializeComponent();
            Text = Title;
            SettingsFile = Application.StartupPath + Settings;

            StreamReader sr = new StreamReader(SettingsFile);
            string c = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();

            foreach (string PluginFile in Directory.GetFiles(Application.StartupPath + Folder))
            {
                Assembly a = Assembly.LoadFile(PluginFile);
                if (a.GetType(TypeName, false) != null)
                {
                    using (IDisposable p = (IDisposable)a.CreateInstance(TypeName))
                    {
                        string PluginName = (string)p.GetType().GetProperty(NameProperty).GetValue(p, null);
                        // The item is ticked when the settings text contains its name anywhere.
                        ComponentList.Items.Add(PluginName, c.Contains(PluginName));
                    }
                }
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            StreamWriter sw = new StreamWriter(SettingsFile);
            foreach (string PluginName in ComponentList.CheckedItems)
            {
                sw.WriteLine(PluginName);
            }
            sw.Close();
            sw.Dispose();
            Close();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.ComponentList = new CheckedListBox();
            this.OkButton = new Button();
            this.SuspendLayout();
            // 
            // ComponentList
            // 
            this.ComponentList.CheckOnClick = true;
            this.ComponentList.Location = new Point(12, 12);
            this.ComponentList.Name = "ComponentList";
            this.ComponentList.Size = new Size(260, 184);
            this.ComponentList.TabIndex = 0;
            // 
            // OkButton
            // 
            this.OkButton.Location = new Point(197, 206);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new Size(75, 23);
            this.OkButton.TabIndex = 1;
            this.OkButton.Text = "OK";
            this.OkButton.Click += new EventHandler(this.OkButton_Click);
            // 
            // ComponentSelectForm
            // 
            this.ClientSize = new Size(284, 241);
            this.Controls.Add(this.ComponentList);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ComponentSelectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
