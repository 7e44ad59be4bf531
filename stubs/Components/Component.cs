// Stand-in panels: OneBar's real panels are outside plug-ins. This file builds two of them,
// "Media Player" (MediaPlayer.csproj) and "Command Panel" (CommandPanel.csproj); each shows its
// name and then the last command or media path that OneBar handed it.
using System.Drawing;
using System.Windows.Forms;

namespace OneBar.Components
{
    public class Component : Label
    {
        public Component()
        {
            Name = "Component";
            Width = 250;
            ForeColor = Color.White;
            TextAlign = ContentAlignment.MiddleCenter;
            Text = ComponentName;
        }

#if MEDIA_PLAYER
        public string ComponentName
        {
            get { return "Media Player"; }
        }

        public void OneBar_MediaCommandRecognized(string MediaPath)
        {
            Text = ComponentName + ": " + MediaPath;
        }
#else
        public string ComponentName
        {
            get { return "Command Panel"; }
        }
#endif

        public void OneBar_RequestComponentRepaintHalt()
        {
            SuspendLayout();
        }

        public void OneBar_RequestComponentRepaintResume()
        {
            ResumeLayout();
        }

        public void OneBar_StandardSpeechCommandRecognized(string CommandName, string SpokenText)
        {
            Text = ComponentName + ": " + CommandName;
        }
    }
}
