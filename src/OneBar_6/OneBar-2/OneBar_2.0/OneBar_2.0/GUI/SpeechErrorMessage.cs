/*
 * Reports that voice commands failed to start, appending the given error text.
 */
namespace OneBar_2.GUI
{
    public class SpeechErrorMessage : MessageDialog
    {
        public SpeechErrorMessage(string ErrorMessage)
            : base("Speech Error", "Voice commands could not be started: " + ErrorMessage)
        {
        }
    }
}
