/*
 * Turns recognized speech into command events, using the phrases in the speech settings file.
 * Setup parses the file into two phrase maps, creates the recognizer, subscribes to it and loads
 * one grammar of all phrases. ReLoad needs Setup to have run first; it reparses the file and
 * replaces the grammar. A recognized phrase is looked up in the standard map before the media map.
 * The matching event then receives the mapped value and the spoken text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Speech.Recognition;
using System.Windows.Forms;

namespace OneBar_2.Speech
{
    public class OneBarSpeechRecognizer
    {
        public delegate void StandardSpeechCommandRecognizedEventHandler(string Command, string Speech);
        public delegate void MediaSpeechCommandRecognizedEventHandler(string MediaPath, string Speech);

        public event StandardSpeechCommandRecognizedEventHandler StandardSpeechCommandRecognized;
        public event MediaSpeechCommandRecognizedEventHandler MediaSpeechCommandRecognized;

        private SpeechRecognizer Recognizer;
        private Dictionary<string, string> StandardCommands = new Dictionary<string, string>();
        private Dictionary<string, string> MediaCommands = new Dictionary<string, string>();

        public void Setup()
        {
            LoadSpeechSettings();
            Recognizer = new SpeechRecognizer();
            Recognizer.SpeechRecognized += new EventHandler<SpeechRecognizedEventArgs>(this.Recognizer_SpeechRecognized);
            LoadGrammar();
        }

        public void ReLoad()
        {
            LoadSpeechSettings();
            Recognizer.UnloadAllGrammars();
            LoadGrammar();
        }

        private void LoadSpeechSettings()
        {
            StreamReader sr = new StreamReader(Application.StartupPath + "\\Config\\OneBar_Speech.ini");
            // Cleared first so that ReLoad drops phrases removed from the file.
            StandardCommands.Clear();
            MediaCommands.Clear();
            Dictionary<string, string> Section = null;
            while (!sr.EndOfStream)
            {
                string Line = sr.ReadLine();
                int i = Line.IndexOf('=');
                if (Line == "[Standard]")
                {
                    Section = StandardCommands;
                }
                else if (Line == "[Media]")
                {
                    Section = MediaCommands;
                }
                else if (Section != null && i > 0)
                {
                    // Headers must match exactly, and lines before one are ignored. A line splits
                    // at its first '=', so "play music=a.mp3" under [Media] maps "play music" to
                    // "a.mp3". A repeated phrase keeps its last value.
                    Section[Line.Substring(0, i)] = Line.Substring(i + 1);
                }
            }
            sr.Close();
            sr.Dispose();
        }

        private void LoadGrammar()
        {
            List<string> Phrases = new List<string>(StandardCommands.Keys);
            Phrases.AddRange(MediaCommands.Keys);
            // With no phrases no grammar is loaded, so nothing can be recognized.
            if (Phrases.Count > 0)
            {
                Recognizer.LoadGrammar(new Grammar(new GrammarBuilder(new Choices(Phrases.ToArray()))));
            }
        }

        private void Recognizer_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            string Speech = e.Result.Text;
            // A phrase present in both sections raises only the standard event.
            if (StandardCommands.ContainsKey(Speech))
            {
                StandardSpeechCommandRecognized?.Invoke(StandardCommands[Speech], Speech);
            }
            else if (MediaCommands.ContainsKey(Speech))
            {
                MediaSpeechCommandRecognized?.Invoke(MediaCommands[Speech], Speech);
            }
        }
    }
}
