/*
 * A fixed-size message box whose title and text come from the constructor. Under ShowDialog,
 * clicking OK or pressing Enter closes it with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OneBar_2.GUI
{
    public class MessageDialog : Form
    {
        private Label MessageLabel;
        private Button OkButton;

        public MessageDialog(string Title, string Message)
        {
            InitializeComponent();
            Text = Title;
            MessageLabel.Text = Message;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.MessageLabel = new Label();
            this.OkButton = new Button();
            this.SuspendLayout();
            // 
            // MessageLabel
            // 
            this.MessageLabel.Location = new Point(12, 9);
            this.MessageLabel.Name = "MessageLabel";
            this.MessageLabel.Size = new Size(320, 60);
            this.MessageLabel.TabIndex = 0;
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Location = new Point(257, 96);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new Size(75, 23);
            this.OkButton.TabIndex = 1;
            this.OkButton.Text = "OK";
            // 
            // MessageDialog
            // 
            this.AcceptButton = this.OkButton;
            this.ClientSize = new Size(344, 131);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
