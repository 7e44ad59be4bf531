/*
 * A message dialog saying the gadget in the named file could not start.
 */
namespace OneBar_2.GUI
{
    public class GadgetStartupErrorMessage : MessageDialog
    {
        public GadgetStartupErrorMessage(string GadgetFile)
            : base("Gadget Error", "The gadget in " + GadgetFile + " could not be started.")
        {
        }
    }
}
