/*
 * A message dialog saying the panel in the given component file failed to start.
 */
namespace OneBar_2.GUI
{
    public class ControlStartupErrorMessage : MessageDialog
    {
        public ControlStartupErrorMessage(string ComponentFile)
            : base("Panel Error", "The panel in " + ComponentFile + " could not be started.")
        {
        }
    }
}
