/*
 * Adds a "Do not check again" box to the speech-unavailable message, public so callers can read
 * it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OneBar_2.GUI
{
    public class NoSpeechMessage : MessageDialog
    {
        public CheckBox NoSpeechCheckBox;

        public NoSpeechMessage()
            : base("Speech Unavailable", "Speech recognition is not available on this system, so voice commands are turned off.")
        {
            // The base constructor already built the label and button, and this places the box
            // between them.
            InitializeComponent();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.NoSpeechCheckBox = new CheckBox();
            this.SuspendLayout();
            // 
            // NoSpeechCheckBox
            // 
            this.NoSpeechCheckBox.Location = new Point(12, 72);
            this.NoSpeechCheckBox.Name = "NoSpeechCheckBox";
            this.NoSpeechCheckBox.Size = new Size(320, 20);
            this.NoSpeechCheckBox.TabIndex = 2;
            this.NoSpeechCheckBox.Text = "Do not check again";
            // 
            // NoSpeechMessage
            // 
            this.Controls.Add(this.NoSpeechCheckBox);
            this.Name = "NoSpeechMessage";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
