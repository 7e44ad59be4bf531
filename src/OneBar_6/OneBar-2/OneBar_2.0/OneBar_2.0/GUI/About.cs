/*
 * Shows the program name with the assembly's major and minor version.
 */
namespace OneBar_2.GUI
{
    public class About : MessageDialog
    {
        public About()
            : base("About OneBar", "OneBar " + typeof(About).Assembly.GetName().Version.ToString(2))
        {
        }
    }
}
