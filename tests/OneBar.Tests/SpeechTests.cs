/*
 * Tests voice commands. OneBar_Speech.ini holds a [Standard] section of phrase=command lines and a
 * [Media] section of phrase=media-path lines. A standard phrase reaches every loaded panel, a
 * media phrase only the Media Player, and an unknown phrase none. The recognizer is reached
 * through the bar's private SpeechRecognizer field.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OneBar_2.Speech;
using OneBarSpeechConfiguration;
using Xunit;

namespace OneBar_2.Tests
{
    // The System.Speech stand-in hears standard input, so each test speaks through Console.SetIn.
    public class SpeechTests : BarTest
    {
        [Fact]
        public void AStandardPhraseReachesEveryPanelAndAMediaPhraseTheMediaPlayer()
        {
            TestBar.Config("OneBar_Components.ini", "Media Player", "Command Panel");
            TestBar.Config("OneBar_Speech.ini", "[Standard]", "open mail=Mail", "[Media]", "play my song=/music/song.mp3");
            // Three utterances, where the middle one matches no entry.
            Console.SetIn(new StringReader("open mail\nwhat time is it\nplay my song\n"));
            OneBar bar = TestBar.Start();
            int heard = 0;
            OneBarSpeechRecognizer recognizer = TestBar.Field<OneBarSpeechRecognizer>(bar, "SpeechRecognizer");
            recognizer.StandardSpeechCommandRecognized += (c, s) => heard++;
            recognizer.MediaSpeechCommandRecognized += (m, s) => heard++;

            // Waits until the media phrase's effect shows on the Media Player.
            TestBar.Pump(() => TestBar.Panels(bar).Contains("Media Player: /music/song.mp3"));

            // Sorted descending only to give a fixed order. Command Panel shows the command name
            // Mail, not the spoken text.
            Assert.Equal(new[] { "Media Player: /music/song.mp3", "Command Panel: Mail" }, TestBar.Panels(bar).OrderByDescending(p => p));
            // Only two events are raised; the unmatched phrase raises none.
            Assert.Equal(2, heard);
        }

        [Fact]
        public void AnEntryAddedInTheSettingsProgramIsHeardAfterReLoad()
        {
            TestBar.Config("OneBar_Components.ini", "Command Panel");
            Console.SetIn(new StringReader("lights on\n"));
            OneBar bar = TestBar.Start();

            // The settings form runs in this process, and closing it is what writes the row into
            // OneBar_Speech.ini.
            using (SpeechConfigurationForm settings = new SpeechConfigurationForm())
            {
                settings.Show();
                TestBar.Field<DataGridView>(settings, "StandardGrid").Rows.Add("lights on", "Lights");
                settings.Close();
            }
            // ReLoad picks up the rewritten file, after which the phrase on input maps to Lights.
            TestBar.Field<OneBarSpeechRecognizer>(bar, "SpeechRecognizer").ReLoad();
            TestBar.Pump(() => TestBar.Panels(bar)[0] == "Command Panel: Lights");

            // The empty [Media] header is still written after the new standard entry.
            Assert.Equal(new[] { "[Standard]", "lights on=Lights", "[Media]" }, TestBar.ReadConfig("OneBar_Speech.ini"));
            Assert.Equal("Command Panel: Lights", TestBar.Panels(bar)[0]);
        }

        [Fact]
        public void ASetupThatFailsShowsItsErrorAndTurnsVoiceCommandsOff()
        {
            // With the speech file gone, speech setup fails at start.
            File.Delete(Path.Combine(Application.StartupPath, "Config", "OneBar_Speech.ini"));
            string shown = null;
            TestBar.WhenShown("Speech Error", f => { shown = f.Controls[0].Text; TestBar.Click(f, "OK"); });
            OneBar bar = TestBar.Start();

            Assert.Contains("OneBar_Speech.ini", shown);
            // The speech menu item is retitled and disabled.
            Assert.False(TestBar.Item(bar, "(Speech Unavailable)").Enabled);
        }
    }
}
