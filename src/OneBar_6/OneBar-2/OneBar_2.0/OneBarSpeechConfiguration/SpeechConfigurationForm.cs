/*
 * Edits the voice command settings as two grids: one maps spoken phrases to commands, the other
 * maps phrases to media files. The constructor fills the grids from the settings file. Closing the
 * form writes the rows back over that file, in the format OneBarSpeechRecognizer parses.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace OneBarSpeechConfiguration
{
    public class SpeechConfigurationForm : Form
    {
        private Label StandardLabel;
        private DataGridView StandardGrid;
        private Label MediaLabel;
        private DataGridView MediaGrid;
        private string SettingsFile = Application.StartupPath + "\\Config\\OneBar_Speech.ini";

        public SpeechConfigurationForm()
        {
            InitializeComponent();

            // Grid is the section being read. It stays null until a header line, so lines before
            // the first header are skipped.
            DataGridView Grid = null;
            StreamReader sr = new StreamReader(SettingsFile);
            while (!sr.EndOfStream)
            {
                string Line = sr.ReadLine();
                int i = Line.IndexOf('=');
                if (Line == "[Standard]" || Line == "[Media]")
                {
                    Grid = Line == "[Standard]" ? StandardGrid : MediaGrid;
                }
                else if (Grid != null && i > 0)
                {
                    // Each line splits at its first '=', so any later '=' stays in the second
                    // column; lines with no '=' or starting with one are skipped.
                    Grid.Rows.Add(Line.Substring(0, i), Line.Substring(i + 1));
                }
            }
            sr.Close();
            sr.Dispose();
        }

        private void SpeechConfigurationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Rewrites the whole file from the grids, dropping the blank new row, rows missing
            // either cell, and any other text the file held.
            StreamWriter sw = new StreamWriter(SettingsFile);
            sw.WriteLine("[Standard]");
            WriteEntries(sw, StandardGrid);
            sw.WriteLine("[Media]");
            WriteEntries(sw, MediaGrid);
            sw.Close();
            sw.Dispose();
        }

        private void WriteEntries(StreamWriter sw, DataGridView Grid)
        {
            foreach (DataGridViewRow Row in Grid.Rows)
            {
                if (!Row.IsNewRow && Row.Cells[0].Value != null && Row.Cells[1].Value != null)
                {
                    sw.WriteLine(Row.Cells[0].Value + "=" + Row.Cells[1].Value);
                }
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.StandardLabel = new Label();
            this.StandardGrid = new DataGridView();
            this.MediaLabel = new Label();
            this.MediaGrid = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.StandardGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MediaGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // StandardLabel
            // 
            this.StandardLabel.Location = new Point(12, 9);
            this.StandardLabel.Name = "StandardLabel";
            this.StandardLabel.Size = new Size(460, 18);
            this.StandardLabel.Text = "Standard commands";
            // 
            // StandardGrid
            // 
            this.StandardGrid.Columns.Add("Phrase", "Spoken phrase");
            this.StandardGrid.Columns.Add("Command", "Command");
            this.StandardGrid.Location = new Point(12, 30);
            this.StandardGrid.Name = "StandardGrid";
            this.StandardGrid.Size = new Size(460, 150);
            this.StandardGrid.TabIndex = 0;
            // 
            // MediaLabel
            // 
            this.MediaLabel.Location = new Point(12, 189);
            this.MediaLabel.Name = "MediaLabel";
            this.MediaLabel.Size = new Size(460, 18);
            this.MediaLabel.Text = "Media commands";
            // 
            // MediaGrid
            // 
            this.MediaGrid.Columns.Add("Phrase", "Spoken phrase");
            this.MediaGrid.Columns.Add("MediaFile", "Media file");
            this.MediaGrid.Location = new Point(12, 210);
            this.MediaGrid.Name = "MediaGrid";
            this.MediaGrid.Size = new Size(460, 150);
            this.MediaGrid.TabIndex = 1;
            // 
            // SpeechConfigurationForm
            // 
            this.ClientSize = new Size(484, 372);
            this.Controls.Add(this.StandardLabel);
            this.Controls.Add(this.StandardGrid);
            this.Controls.Add(this.MediaLabel);
            this.Controls.Add(this.MediaGrid);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SpeechConfigurationForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "OneBar Voice Command Settings";
            this.FormClosing += new FormClosingEventHandler(this.SpeechConfigurationForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.StandardGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MediaGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
