/*
 * Reuses the component picker for gadgets, with their own folder, type, name property and settings
 * file.
 */
namespace OneBar_2.GUI
{
    public class GadgetSelectForm : ComponentSelectForm
    {
        public GadgetSelectForm()
            : base("Add/Remove Gadgets", "\\Components\\Gadgets", "OneBar.Gadgets.Gadget", "GadgetName", "\\Config\\OneBar_Gadgets.ini")
        {
        }
    }
}
