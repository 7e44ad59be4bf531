// Stand-in for System.Speech, the .NET Framework's speech recognition, which Mono lacks; it goes
// beside OneBar.exe off Windows. Its microphone is standard input: each line read is heard speech,
// and a line that is a phrase of a loaded grammar is recognized.
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace System.Speech.Recognition
{
    public class Choices
    {
        internal string[] Phrases;

        public Choices(params string[] phrases)
        {
            Phrases = phrases;
        }
    }

    public class GrammarBuilder
    {
        internal string[] Phrases;

        public GrammarBuilder(Choices alternateChoices)
        {
            Phrases = alternateChoices.Phrases;
        }
    }

    public class Grammar
    {
        internal string[] Phrases;

        public Grammar(GrammarBuilder builder)
        {
            Phrases = builder.Phrases;
        }
    }

    public class RecognizedPhrase
    {
        internal RecognizedPhrase(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    public class RecognitionResult : RecognizedPhrase
    {
        internal RecognitionResult(string text) : base(text)
        {
        }
    }

    public class RecognitionEventArgs : EventArgs
    {
        internal RecognitionEventArgs(RecognitionResult result)
        {
            Result = result;
        }

        public RecognitionResult Result { get; private set; }
    }

    public class SpeechRecognizedEventArgs : RecognitionEventArgs
    {
        internal SpeechRecognizedEventArgs(RecognitionResult result) : base(result)
        {
        }
    }

    /// <summary>
    /// The real SpeechRecognizer implements IDisposable and uses the shared Windows recognizer.
    /// This stub has no Dispose, and its listener thread runs until standard input ends.
    /// </summary>
    public class SpeechRecognizer
    {
        private SynchronizationContext Context = SynchronizationContext.Current ?? new SynchronizationContext();
        private List<Grammar> Grammars = new List<Grammar>();
        private Thread Listener;

        public event EventHandler<SpeechRecognizedEventArgs> SpeechRecognized;

        public void LoadGrammar(Grammar grammar)
        {
            lock (Grammars)
            {
                Grammars.Add(grammar);
            }
            if (Listener == null)
            {
                Listener = new Thread(Listen);
                Listener.IsBackground = true;
                Listener.Start(Console.In);
            }
        }

        public void UnloadAllGrammars()
        {
            lock (Grammars)
            {
                Grammars.Clear();
            }
        }

        private void Listen(object microphone)
        {
            string speech;
            while ((speech = ((TextReader)microphone).ReadLine()) != null)
            {
                bool heard;
                lock (Grammars)
                {
                    // A line counts as heard only on an exact, case-sensitive match, and results
                    // carry no confidence score as real ones do.
                    heard = Grammars.Exists(g => Array.IndexOf(g.Phrases, speech) >= 0);
                }
                if (heard)
                {
                    RecognitionResult result = new RecognitionResult(speech);
                    Context.Post(delegate { SpeechRecognized?.Invoke(this, new SpeechRecognizedEventArgs(result)); }, null);
                }
            }
        }
    }
}
